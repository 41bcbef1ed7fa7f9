/*
 * Runs a list of tasks one at a time, with a cursor on the current task. Add-style tasks wait for
 * an outside Start, and Connect-style tasks start as soon as the previous task finishes. Plain and
 * Connect tasks finish themselves once started. When the cursor runs past the last task,
 * isCompleted is set and each OnCompleted callback runs in the order it was added. Reset rebuilds
 * the list from copies so that the same steps can run again.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Solsavex.Ryoseqs.Util;

namespace Solsavex.Ryoseqs
{
  public class Sequence : ISequence
  {
    public SequenceId id { get; }

    public bool connectPrevSequence { get; private set; }

    public bool isCompleted { get; private set; }

    private List<Task> tasks = new();

    /// <summary>
    /// Cursor on the current task. It is None before any task is added and after the last task
    /// finishes.
    /// </summary>
    private Option<Task> task = new(null);

    private List<Action> onCompleteList = new();

    public Sequence()
    {
      id = new(Guid.NewGuid().ToString());
    }

    private void AddTask(Task task)
    {
      // Events are acted on only while this task object is the cursor. Events from a task that has
      // already been passed, or from old copies dropped by Reset, leave the sequence alone.
      task.StartEvent.Where(_ => ReferenceEquals(task, this.task.Get()))
        .Subscribe(_ => TaskStartHandler(task));

      task.FinishEvent.Where(_ => ReferenceEquals(task, this.task.Get()))
        .Subscribe(_ => TaskFinishHandler());

      tasks.Add(task);
      // Only the first task added, or a task added while the cursor is None, becomes current.
      // Later tasks queue behind it.
      this.task.Match(None: () => this.task.Set(task));
    }

    private void MoveNext()
    {
      // IndexOf matches by task id, so the next slot is found by position. With three tasks and
      // the cursor on index 2, index 3 is past the end and the cursor becomes None.
      task.SetInArrayIndex(tasks.ToArray(), tasks.IndexOf(task.Get()) + 1);
      task.Match(None: () =>
      {
        isCompleted = true;
        foreach (var onComplete in onCompleteList)
        {
          onComplete();
        }
      });
    }

    public void Start()
    {
      // Starts only the current task; later tasks follow through finish events. Throws when the
      // list is empty or every task has finished.
      task.Match(
        (x) => x.Start(),
        () => throw new ZalvonoException("Taskがありません")
      );
    }

    public void Kill()
    {
      // Only the current task is killed. Its Start and Finish then do nothing, so the cursor stays
      // on it.
      task.Match((x) => x.Kill());
    }

    public void Reset()
    {
      // Swaps in copies that keep each task's id, handler and flags but get new event streams. The
      // first copy becomes the cursor, and an empty list leaves the cursor at None.
      var oldTasks = tasks;
      tasks = new();
      task.Set(null);

      foreach (var oldTask in oldTasks)
      {
        AddTask(new(oldTask));
      }
      isCompleted = false;
    }

    private void TaskStartHandler(Task task)
    {
      // The Task subscribed its handler first, so onStart has already run; finishing here moves a
      // plain or Connect task on at once.
      if (task.automaticFinish)
      {
        task.Finish();
      }
    }

    private void TaskFinishHandler()
    {
      // The cursor moves before the next task is started, so that task's events pass the filter
      // set up in AddTask.
      MoveNext();
      task.Match(
        (x) =>
        {
          if (x.automaticStart)
          {
            x.Start();
          }
        }
      );
    }

    public ISequence Add(SequenceCommand command)
    {
      var newTask = new Task(
        command.handler,
        automaticStart: false,
        automaticFinish: true
      );
      AddTask(newTask);
      return this;
    }

    public ISequence AddWait(SequenceWaitCommand command)
    {
      var newTask = new Task(
        command.handler,
        automaticStart: false,
        automaticFinish: false
      );
      AddTask(newTask);
      return this;
    }

    public ISequence AddWhile(SequenceWhileCommand command)
    {
      // With startOnce false, each Start while this task is current reruns onStart until the task
      // finishes.
      var newTask = new Task(
        command.handler,
        automaticStart: false,
        automaticFinish: false,
        startOnce: false
      );
      AddTask(newTask);
      return this;
    }

    public ISequence Connect(SequenceCommand command)
    {
      // An empty sequence whose first task is connected is started by Zalvono.Set.
      if (tasks.Count == 0)
      {
        // Only a connected first task sets this. Later Connect calls just chain inside the
        // sequence.
        connectPrevSequence = true;
      }
      var newTask = new Task(
        command.handler,
        automaticStart: true,
        automaticFinish: true
      );
      AddTask(newTask);
      return this;
    }

    public ISequence ConnectWait(SequenceWaitCommand command)
    {
      if (tasks.Count == 0)
      {
        connectPrevSequence = true;
      }
      var newTask = new Task(
        command.handler,
        automaticStart: true,
        automaticFinish: false
      );
      AddTask(newTask);
      return this;
    }

    public ISequence ConnectWhile(SequenceWhileCommand command)
    {
      if (tasks.Count == 0)
      {
        connectPrevSequence = true;
      }
      var newTask = new Task(
        command.handler,
        automaticStart: true,
        automaticFinish: false,
        startOnce: false
      );
      AddTask(newTask);
      return this;
    }

    public void OnCompleted(Action onComplete)
    {
      onCompleteList.Add(onComplete);
    }

    public bool Equals(ISequence other)
    {
      if (other == null) return false;
      if (ReferenceEquals(other, this)) return true;
      // Equality is by id alone, so two objects carrying the same id compare equal.
      if (!Equals(id, other.id)) return false;
      return true;
    }

    public override bool Equals(Object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(obj, this)) return true;
      if (GetType() != obj.GetType()) return false;
      return Equals((ISequence)obj);
    }

    public override int GetHashCode()
    {
      if (id == null) return 0;
      return id.GetHashCode();
    }
  }
}
