/*
 * One step of a sequence: Start and Finish push onto subjects, and the handler's onStart and
 * onFinish are wired to the exposed StartEvent and FinishEvent. FinishEvent passes only the first
 * finish, and StartEvent does the same unless startOnce is false. The automatic flags are read
 * only by the owning sequence. Kill turns every later Start and Finish into a no-op.
 */
using System;
using UniRx;

namespace Solsavex.Ryoseqs
{
  public class Task : IEquatable<Task>
  {
    public TaskId id { get; }

    private TaskHandler handler { get; }

    public bool automaticStart { get; }

    public bool automaticFinish { get; }

    private bool startOnce { get; }

    private Subject<Unit> startEvent = new();

    public IObservable<Unit> StartEvent;

    private Subject<Unit> finishEvent = new();

    public IObservable<Unit> FinishEvent;

    private bool killed;

    public Task(
      TaskHandler handler,
      bool automaticStart,
      bool automaticFinish,
      bool startOnce = true
    )
    {
      id = new(Guid.NewGuid().ToString());
      this.handler = handler;
      this.automaticStart = automaticStart;
      this.automaticFinish = automaticFinish;
      this.startOnce = startOnce;

      SetEvents();
    }

    /// <summary>
    /// The copy keeps the id, so it equals the original. It builds new subjects, so it can start
    /// and finish again.
    /// </summary>
    public Task(Task task)
    {
      id = task.id;
      handler = task.handler;
      automaticStart = task.automaticStart;
      automaticFinish = task.automaticFinish;
      startOnce = task.startOnce;

      SetEvents();
    }

    private void SetEvents()
    {
      if (startOnce)
      {
        // Each subscriber sees only the first start; later Start calls reach no one.
        StartEvent = startEvent.FirstOrDefault<Unit>();
      }
      else
      {
        StartEvent = startEvent;
      }

      FinishEvent = finishEvent.FirstOrDefault<Unit>();

      // onStart receives a callback that finishes this task, so the handler decides when a wait
      // task ends.
      StartEvent.Subscribe(
        (_) => handler.onStart.Match(
          (x) => x(() => Finish())
        )
      );

      FinishEvent.Subscribe(
        (_) => handler.onFinish.Match(
          (x) => x()
        )
      );
    }

    public void Start()
    {
      if (killed) return;
      startEvent.OnNext(Unit.Default);
    }

    public void Finish()
    {
      if (killed) return;
      finishEvent.OnNext(Unit.Default);
    }

    public void Kill()
    {
      killed = true;
    }

    public bool Equals(Task other)
    {
      if (other == null) return false;
      if (ReferenceEquals(other, this)) return true;
      if (!Equals(id, other.id)) return false;
      return true;
    }

    public override bool Equals(Object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(obj, this)) return true;
      if (GetType() != obj.GetType()) return false;
      return Equals((Task)obj);
    }

    public override int GetHashCode()
    {
      if (id == null) return 0;
      return id.GetHashCode();
    }
  }
}
