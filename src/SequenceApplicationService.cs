/*
 * Sits between Zalvono and the repository. Each method looks a sequence up by id and forwards the
 * call to Sequence, so callers hold only SequenceIds or the ISequence view.
 */
using Solsavex.Ryoseqs.Util;

namespace Solsavex.Ryoseqs
{
  /// <summary>
  /// Looks up sequences by id in the repository and throws ZalvonoException whenever the id is not
  /// stored.
  /// </summary>
  public class SequenceApplicationService
  {
    private ISequenceRepository sequenceRepository { get; }

    public SequenceApplicationService(ISequenceRepository sequenceRepository)
    {
      this.sequenceRepository = sequenceRepository;
    }

    public SequenceId Create()
    {
      // Stores a new, empty sequence with a fresh Guid-based id. Tasks are added later through the
      // ISequence that GetSequence returns.
      var sequence = new Sequence();
      sequenceRepository.Save(sequence);
      return sequence.id;
    }

    public ISequence GetSequence(SequenceId id)
    {
      var sequence = sequenceRepository.Find(id);
      // Match is used here only to throw; the value is read afterwards, once it is known to exist.
      sequence.Match(None: () => throw new ZalvonoException("Sequenceが見つかりません"));
      return sequence.Get();
    }

    public void MoveNext(SequenceId id)
    {
      // Starts whichever task the sequence's cursor is on. The cursor itself moves only when tasks
      // finish.
      sequenceRepository.Find(id).Match(
        (x) => x.Start(),
        () => throw new ZalvonoException("Sequenceが見つかりません")
      );
    }

    public void Kill(SequenceId id)
    {
      sequenceRepository.Find(id).Match(
        (x) => x.Kill(),
        () => throw new ZalvonoException("Sequenceが見つかりません")
      );
    }

    public void Reset(SequenceId id)
    {
      sequenceRepository.Find(id).Match(
        (x) => x.Reset(),
        () => throw new ZalvonoException("Sequenceが見つかりません")
      );
    }

    public bool IsCompleted(SequenceId id)
    {
      var option = sequenceRepository.Find(id);
      option.Match(None: () => throw new ZalvonoException("Sequenceが見つかりません"));
      return option.Get().isCompleted;
    }

    public void Delete(SequenceId id)
    {
      // Looking the id up first makes a missing id throw, instead of passing quietly to the
      // repository; the in-memory Delete ignores unknown ids.
      sequenceRepository.Find(id).Match(
        (_) => sequenceRepository.Delete(id),
        () => throw new ZalvonoException("Sequenceが見つかりません")
      );
    }
  }
}
