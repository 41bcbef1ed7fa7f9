/*
 * A wait command that keeps its task running while the trigger returns true. The trigger is
 * checked by Unity's WaitWhile inside a coroutine awaited by UniTask, and afterwards the finish
 * action is called.
 */
using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Solsavex.Ryoseqs
{
  public class SequenceWaitWhile : SequenceWaitCommand
  {
    public SequenceWaitWhile(Func<bool> trigger) : base()
    {
      handler = new(
        (x) => Start(x, trigger).Forget()
      );
    }

    async private UniTaskVoid Start(Action onFinish, Func<bool> trigger)
    {
      await Wait(onFinish, trigger);
    }

    private IEnumerator Wait(Action onFinish, Func<bool> trigger)
    {
      yield return new WaitWhile(trigger);
      onFinish();
    }
  }
}
