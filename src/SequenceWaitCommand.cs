/*
 * Holds the handler for a task that keeps running until its start callback calls the finish action
 * it receives. Subclasses replace the handler in their constructors.
 */
using System;

namespace Solsavex.Ryoseqs
{
  public class SequenceWaitCommand
  {
    public TaskHandler handler;

    public SequenceWaitCommand(TaskHandler handler)
    {
      this.handler = handler;
    }

    public SequenceWaitCommand(
      Action<Action> onStart = null,
      Action onFinish = null
    )
    {
      handler = new(onStart, onFinish);
    }
  }
}
