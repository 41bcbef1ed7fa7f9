/*
 * A wait command whose start callback runs a Unity coroutine through UniTask without blocking. The
 * coroutine calls the task's finish action after the given number of seconds, which lets the
 * sequence move on.
 */
using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Solsavex.Ryoseqs
{
  public class SequenceWaitForSeconds : SequenceWaitCommand
  {
    public SequenceWaitForSeconds(float waitTime) : base()
    {
      handler = new(
        (x) => Start(x, waitTime).Forget()
      );
    }

    async private UniTaskVoid Start(Action onFinish, float waitTime)
    {
      await Wait(onFinish, waitTime);
    }

    private IEnumerator Wait(Action onFinish, float waitTime)
    {
      yield return new WaitForSeconds(waitTime);
      onFinish();
    }
  }
}
