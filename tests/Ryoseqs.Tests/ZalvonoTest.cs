/*
 * Exercises Zalvono through xUnit: each test builds sequences with Create, drives them with
 * MoveNext, Set, Kill, Reset, Delete or a command's finish callback, and compares a log of step
 * names with the expected order. ZalvonoTest covers the step kinds (Add, AddWait, AddWhile and the
 * Connect forms), chaining with SetNextSequence, and the ZalvonoException raised by bad calls.
 * WaitTest drives the time- and predicate-based waits frame by frame through StandInEngine. Finish
 * callbacks are caught in locals so a test can call them at a chosen moment.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;

// The stand-in engine, UniTask's player loop and the DI installer are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solsavex.Ryoseqs.Tests
{
  public class ZalvonoTest
  {
    /// <summary>
    /// Asserts compare the whole list, so a missing, extra or reordered start or finish fails the
    /// test.
    /// </summary>
    private readonly List<string> log = new();

    /// <summary>
    /// xUnit builds a new test class instance for each test, so every test starts with a fresh
    /// Zalvono and an empty log.
    /// </summary>
    private readonly Zalvono zalvono = new();

    /// <summary>
    /// The start action logs the name and ignores the finish callback it is given;
    /// AddStepsRunOnePerMoveNextAndComplete expects an Add step to be done after its start anyway.
    /// </summary>
    private SequenceCommand Step(string name)
    {
      return new((_) => log.Add(name));
    }

    [Fact]
    public void AddStepsRunOnePerMoveNextAndComplete()
    {
      var sequence = zalvono.Create()
        .Add(new SequenceCommand((_) => log.Add("start 1"), () => log.Add("finish 1")))
        .Add(new SequenceCommand((_) => log.Add("start 2"), () => log.Add("finish 2")));
      sequence.OnCompleted(() => log.Add("completed"));

      Assert.False(zalvono.IsCompleted());
      zalvono.MoveNext();
      // One MoveNext runs both the start and the finish of step 1 but not step 2, and the sequence
      // is not yet completed.
      Assert.Equal(new[] { "start 1", "finish 1" }, log);
      zalvono.MoveNext();
      Assert.Equal(new[] { "start 1", "finish 1", "start 2", "finish 2", "completed" }, log);
      Assert.True(zalvono.IsCompleted());
      // Once every step has run, another MoveNext is expected to throw rather than do nothing.
      Assert.Throws<ZalvonoException>(() => zalvono.MoveNext());
    }

    [Fact]
    public void AddWaitStaysCurrentUntilItsFinishCallback()
    {
      Action finish = null;
      zalvono.Create()
        .AddWait(new SequenceWaitCommand((x) => { log.Add("wait"); finish = x; }))
        .Add(Step("next"));

      zalvono.MoveNext();
      // The wait has not called finish, so this second MoveNext neither starts the wait again nor
      // runs "next".
      zalvono.MoveNext();
      Assert.Equal(new[] { "wait" }, log);
      finish();
      zalvono.MoveNext();
      Assert.Equal(new[] { "wait", "next" }, log);
    }

    [Fact]
    public void AddWhileStartsOnEveryMoveNextUntilItsFinishCallback()
    {
      Action finish = null;
      zalvono.Create()
        .AddWhile(new SequenceWhileCommand((x) => { log.Add("while"); finish = x; }))
        .Add(Step("next"));

      zalvono.MoveNext();
      zalvono.MoveNext();
      finish();
      zalvono.MoveNext();
      // Trace: the first two MoveNext calls each restart the while step, logging "while" twice;
      // after finish, the third runs "next".
      Assert.Equal(new[] { "while", "while", "next" }, log);
    }

    [Fact]
    public void ConnectedStepsStartByThemselves()
    {
      Action finishWait = null;
      Action finishWhile = null;
      var sequence = zalvono.Create()
        .ConnectWait(new SequenceWaitCommand((x) => { log.Add("wait"); finishWait = x; }))
        .ConnectWhile(new SequenceWhileCommand((x) => { log.Add("while"); finishWhile = x; }))
        .Connect(Step("connect"));

      // Connected steps wait for nothing but the previous step, yet nothing runs before the
      // sequence is Set.
      Assert.Empty(log);
      zalvono.Set(sequence);
      Assert.Equal(new[] { "wait" }, log);
      finishWait();
      zalvono.MoveNext();
      finishWhile();
      // Trace: Set starts the wait; finishWait starts the while; MoveNext restarts it; finishWhile
      // runs "connect" by itself, which completes the sequence with no further MoveNext.
      Assert.Equal(new[] { "wait", "while", "while", "connect" }, log);
      Assert.True(zalvono.IsCompleted());
    }

    [Fact]
    public void SetNextSequenceResetsAndStartsTheNextOne()
    {
      var first = zalvono.Create().Add(Step("a"));
      var next = zalvono.Create().Connect(Step("b1")).Add(Step("b2"));
      zalvono.SetNextSequence(first, next);
      zalvono.Set(next);
      zalvono.Set(first);

      zalvono.MoveNext();
      // Set(next) runs its connected b1 at once; MoveNext on first runs "a", first completes, and
      // next is reset and started, so b1 runs a second time.
      Assert.Equal(new[] { "b1", "a", "b1" }, log);
      zalvono.MoveNext();
      Assert.Equal(new[] { "b1", "a", "b1", "b2" }, log);
      Assert.True(zalvono.IsCompleted());
    }

    [Fact]
    public void KillStopsTheCurrentStep()
    {
      Action finish = null;
      var sequence = zalvono.Create()
        .AddWhile(new SequenceWhileCommand((x) => { log.Add("while"); finish = x; }))
        .Add(Step("next"));

      zalvono.MoveNext();
      zalvono.Kill(sequence);
      finish();
      zalvono.MoveNext();
      // After Kill, neither the late finish nor MoveNext runs "next", and MoveNext does not throw.
      Assert.Equal(new[] { "while" }, log);
      Assert.False(zalvono.IsCompleted());
    }

    [Fact]
    public void ResetRunsTheSequenceAgain()
    {
      var sequence = zalvono.Create().Add(Step("1")).Add(Step("2"));
      sequence.OnCompleted(() => log.Add("completed"));
      zalvono.MoveNext();
      zalvono.MoveNext();

      zalvono.Reset(sequence);
      Assert.False(zalvono.IsCompleted());
      zalvono.MoveNext();
      zalvono.MoveNext();
      // Reset lets the same steps and the OnCompleted handler run a second time.
      Assert.Equal(new[] { "1", "2", "completed", "1", "2", "completed" }, log);

      // A wait that was running when the sequence was reset finishes late.
      Action finish = null;
      var waiting = zalvono.Create().AddWait(new SequenceWaitCommand((x) => finish = x));
      // This Set is what makes the second sequence the one that MoveNext drives.
      zalvono.Set(waiting);
      zalvono.MoveNext();
      zalvono.Reset(waiting);
      finish();
      // The finish captured before Reset belongs to the old run, so it must not complete the reset
      // sequence.
      Assert.False(zalvono.IsCompleted());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DeleteRemovesTheSequences(bool byDestroyingTheGameObject)
    {
      zalvono.Create().Add(Step("1"));
      if (byDestroyingTheGameObject)
      {
        var gameObject = new GameObject();
        zalvono.AddTo(gameObject.AddComponent<MonoBehaviour>());
        UnityEngine.Object.Destroy(gameObject);
      }
      else
      {
        zalvono.Delete();
      }

      // After deletion MoveNext throws, yet IsCompleted reports true.
      Assert.Throws<ZalvonoException>(() => zalvono.MoveNext());
      Assert.True(zalvono.IsCompleted());
    }

    [Fact]
    public void ErrorsThrowZalvonoException()
    {
      // MoveNext throws with no sequence at all, and again after Create adds a sequence with no
      // steps.
      Assert.Throws<ZalvonoException>(() => zalvono.MoveNext());
      zalvono.Create();
      Assert.Throws<ZalvonoException>(() => zalvono.MoveNext());

      // The service comes from the installer's shared provider, so every SequenceId lookup goes
      // against process-wide state; the "unknown" id is expected to be missing from it.
      var service = ZalvonoInstaller.installer.serviceProvider.GetService<SequenceApplicationService>();
      var unknown = new SequenceId("unknown");
      Assert.Throws<ZalvonoException>(() => service.GetSequence(unknown));
      Assert.Throws<ZalvonoException>(() => service.MoveNext(unknown));
      Assert.Throws<ZalvonoException>(() => service.Kill(unknown));
      Assert.Throws<ZalvonoException>(() => service.Reset(unknown));
      Assert.Throws<ZalvonoException>(() => service.IsCompleted(unknown));
      Assert.Throws<ZalvonoException>(() => service.Delete(unknown));
    }

    [Fact]
    public void FinishCallbackCalledTwiceAdvancesOnce()
    {
      Action finish = null;
      zalvono.Create()
        .AddWait(new SequenceWaitCommand((x) => finish = x))
        .Add(Step("2"))
        .Add(Step("3"));

      zalvono.MoveNext();
      finish();
      finish();
      zalvono.MoveNext();
      // Trace: the first finish moves to step 2, the second is ignored, and MoveNext runs "2"
      // only, never "3".
      Assert.Equal(new[] { "2" }, log);
    }

    [Fact]
    public void AddStepThatFinishesItselfAdvancesOneStep()
    {
      zalvono.Create()
        .Add(new SequenceCommand((finish) => { log.Add("1"); finish(); }))
        .Add(Step("2"));

      zalvono.MoveNext();
      zalvono.MoveNext();
      // A start that calls finish itself still advances just one step: the second MoveNext is
      // needed to run "2".
      Assert.Equal(new[] { "1", "2" }, log);
    }
  }

  public class WaitTest
  {
    private readonly Zalvono zalvono = new();

    public WaitTest()
    {
      // StandInEngine.Start returns at once after its first call, so running it before every test
      // only invokes the load methods once.
      StandInEngine.Start();
    }

    [Fact]
    public void WaitForSecondsFinishesOnTheFrameItsSecondsAddUp()
    {
      zalvono.Create().AddWait(new SequenceWaitForSeconds(1f));
      zalvono.MoveNext();

      for (var i = 0; i < 3; i++) StandInEngine.RunFrame(0.25f);
      Assert.False(zalvono.IsCompleted());
      // Trace: three frames of 0.25 give 0.75 s, short of 1 s; the fourth reaches 1.0 exactly,
      // since 0.25 adds up in binary floating point with no rounding.
      StandInEngine.RunFrame(0.25f);
      Assert.True(zalvono.IsCompleted());
    }

    [Fact]
    public void WaitWhileFinishesOnTheFirstFrameItsTriggerIsFalse()
    {
      var waiting = true;
      zalvono.Create().AddWait(new SequenceWaitWhile(() => waiting));
      zalvono.MoveNext();

      StandInEngine.RunFrame(0.25f);
      waiting = false;
      Assert.False(zalvono.IsCompleted());
      // The trigger is read during a frame, so setting it false after the first frame is only seen
      // on the second one.
      StandInEngine.RunFrame(0.25f);
      Assert.True(zalvono.IsCompleted());
    }
  }
}
