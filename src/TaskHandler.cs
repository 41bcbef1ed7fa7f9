/*
 * Holds a task's optional start and finish callbacks as Options so that Task can skip missing
 * ones. onStart is handed an action that finishes the task.
 */
using System;
using Solsavex.Ryoseqs.Util;

namespace Solsavex.Ryoseqs
{
  public class TaskHandler
  {
    public Option<Action<Action>> onStart;

    public Option<Action> onFinish;

    public TaskHandler(
      Action<Action> onStart = null,
      Action onFinish = null
    )
    {
      this.onStart = new(onStart);
      this.onFinish = new(onFinish);
    }
  }
}
