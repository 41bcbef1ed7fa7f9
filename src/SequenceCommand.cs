/*
 * Holds the callbacks for a task that finishes on its own once started. The second constructor
 * builds the TaskHandler from optional delegates.
 */
using System;

namespace Solsavex.Ryoseqs
{
  public class SequenceCommand
  {
    public TaskHandler handler;

    public SequenceCommand(TaskHandler handler)
    {
      this.handler = handler;
    }

    public SequenceCommand(
      Action<Action> onStart = null,
      Action onFinish = null
    )
    {
      handler = new(onStart, onFinish);
    }
  }
}
