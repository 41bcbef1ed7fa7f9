using System;
using UnityEngine;

namespace Solsavex.Ryoseqs.Example
{
  /// <summary>
  /// A game script: a greeting, a one-second pause and a dialog the player closes, then a second
  /// sequence that waits until three seconds of game time have passed.
  /// </summary>
  public class Cutscene : MonoBehaviour
  {
    public Zalvono zalvono;

    public Action closeDialog;

    // Unity would call Start; here Program does.
    public void Start()
    {
      zalvono = new Zalvono();
      var first = zalvono.Create()
        .Add(Step("greeting"))
        .ConnectWait(Logged(new SequenceWaitForSeconds(1f), "1 s pause"))
        .AddWait(new SequenceWaitCommand(
          (finish) => { Program.Log("dialog starts"); closeDialog = finish; },
          () => Program.Log("dialog finishes")));
      first.OnCompleted(() => Program.Log("first sequence completed"));

      var second = zalvono.Create()
        .ConnectWait(Logged(new SequenceWaitWhile(() => Program.gameTime < 3f), "wait while t < 3 s"))
        .Connect(Step("farewell"));
      second.OnCompleted(() => Program.Log("second sequence completed"));

      zalvono.SetNextSequence(first, second);
      zalvono.AddTo(this);
    }

    private static SequenceCommand Step(string name)
    {
      return new((_) => Program.Log(name + " starts"), () => Program.Log(name + " finishes"));
    }

    private static SequenceWaitCommand Logged(SequenceWaitCommand command, string name)
    {
      var wait = command.handler.onStart.Get();
      command.handler = new(
        (finish) => { Program.Log(name + " starts"); wait(finish); },
        () => Program.Log(name + " finishes"));
      return command;
    }
  }

  /// <summary>
  /// Plays the host's part through the stand-in engine in stubs/: frames of a fixed deltaTime,
  /// the player's input between them, and at last the GameObject destroyed.
  /// </summary>
  public static class Program
  {
    private const float DeltaTime = 0.25f;

    public static float gameTime;

    public static void Log(string text)
    {
      Console.WriteLine($"frame {Time.frameCount,2}  t = {gameTime:0.00} s  {text}");
    }

    public static void Main()
    {
      StandInEngine.Start();
      var gameObject = new GameObject();
      var cutscene = gameObject.AddComponent<Cutscene>();
      cutscene.Start();

      for (var frame = 1; frame <= 14; frame++)
      {
        gameTime += DeltaTime;
        StandInEngine.RunFrame(DeltaTime);
        if (frame == 1 || frame == 7)
        {
          Log("input: MoveNext()");
          cutscene.zalvono.MoveNext();
        }
        if (frame == 9)
        {
          Log("input: close the dialog");
          cutscene.closeDialog();
        }
      }

      UnityEngine.Object.Destroy(gameObject);
      Log("GameObject destroyed; IsCompleted() = " + cutscene.zalvono.IsCompleted());
    }
  }
}
