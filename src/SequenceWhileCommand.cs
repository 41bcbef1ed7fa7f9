/*
 * Holds the handler for a task whose start callback runs again on each Start call and which ends
 * only when the finish action is called.
 */
using System;

namespace Solsavex.Ryoseqs
{
  public class SequenceWhileCommand
  {
    public TaskHandler handler;

    public SequenceWhileCommand(TaskHandler handler)
    {
      this.handler = handler;
    }

    public SequenceWhileCommand(
      Action<Action> onStart = null,
      Action onFinish = null
    )
    {
      handler = new(onStart, onFinish);
    }
  }
}
