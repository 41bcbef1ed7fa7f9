// Stand-in for Unity's engine: the engine's own part that the library needs, for the example and the
// tests. Start calls the [RuntimeInitializeOnLoadMethod] methods once; RunFrame sets Time and
// calls the current player loop's update delegates in order.
using System.Linq;
using System.Reflection;
using UnityEngine.Experimental.LowLevel;

namespace UnityEngine
{
  public static class StandInEngine
  {
    private static bool started;

    public static void Start()
    {
      if (started) return;
      started = true;
      var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
      // The packages are compiled into this assembly, beside the stand-in.
      var methods = typeof(StandInEngine).Assembly.GetTypes()
        .SelectMany((x) => x.GetMethods(flags))
        .Where((x) => x.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
      foreach (var method in methods)
      {
        method.Invoke(null, null);
      }
    }

    public static void RunFrame(float deltaTime)
    {
      Time.deltaTime = deltaTime;
      Time.unscaledDeltaTime = deltaTime;
      Time.frameCount++;
      Update(PlayerLoop.current);
    }

    private static void Update(PlayerLoopSystem system)
    {
      system.updateDelegate?.Invoke();
      foreach (var subSystem in system.subSystemList ?? new PlayerLoopSystem[0])
      {
        Update(subSystem);
      }
    }
  }
}
