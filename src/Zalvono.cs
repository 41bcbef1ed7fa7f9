/*
 * Builds and drives sequences by object rather than by id. It keeps one current sequence, which
 * MoveNext starts and IsCompleted reports on, plus every id it created so that Delete can remove
 * them all. Set and SetNextSequence switch the current sequence. A sequence whose first task was
 * connected starts as soon as it becomes current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Microsoft.Extensions.DependencyInjection;
using Solsavex.Ryoseqs.Util;

namespace Solsavex.Ryoseqs
{
  public class Zalvono
  {
    private SequenceApplicationService sequenceApplicationService { get; }

    private Option<SequenceId> sequenceId = new(null);

    private List<SequenceId> sequenceIds = new();

    public Zalvono()
    {
      // The installer is process-wide, so all Zalvono instances share one repository.
      sequenceApplicationService = ZalvonoInstaller.installer.serviceProvider.
        GetService<SequenceApplicationService>();
    }

    public virtual ISequence Create()
    {
      var id = sequenceApplicationService.Create();
      var sequence = sequenceApplicationService.GetSequence(id);
      // Only the first sequence created becomes current on its own. Later ones need Set or
      // SetNextSequence.
      sequenceId.Match(None: () => sequenceId.Set(id));
      sequenceIds.Add(id);
      return sequence;
    }

    public void MoveNext()
    {
      sequenceId.Match(
        (x) => sequenceApplicationService.MoveNext(x),
        () => throw new ZalvonoException("Sequenceがありません")
      );
    }

    public void Set(ISequence sequence)
    {
      sequenceId.Set(sequence.id);
      if (sequence.connectPrevSequence)
      {
        MoveNext();
      }
    }

    public void SetNextSequence(ISequence sequence, ISequence nextSequence)
    {
      sequence.OnCompleted(() =>
      {
        // Reset comes first so that a sequence which already ran starts again from its first task.
        Reset(nextSequence);
        Set(nextSequence);
      });
    }

    public void Kill(ISequence sequence)
    {
      sequenceApplicationService.Kill(sequence.id);
    }

    public void Reset(ISequence sequence)
    {
      sequenceApplicationService.Reset(sequence.id);
    }

    public bool IsCompleted()
    {
      // With no current sequence there is nothing left to run, so it counts as completed.
      if (sequenceId.Get() == null) return true;
      return sequenceApplicationService.IsCompleted(sequenceId.Get());
    }

    public void Delete()
    {
      sequenceId.Match((x) => sequenceApplicationService.Kill(x));
      sequenceId.Set(null);

      foreach (var id in sequenceIds)
      {
        sequenceApplicationService.Delete(id);
      }
      sequenceIds.Clear();
    }

    public void AddTo(MonoBehaviour monoBehaviour)
    {
      // Ties cleanup to the destruction of the MonoBehaviour.
      monoBehaviour.OnDestroyAsObservable().Subscribe((_) => Delete());
    }
  }
}
