// Stand-in for Unity's engine (UnityEngine.Experimental): the player loop that UniTask puts its
// runners into. StandInEngine calls its update delegates each frame.
using System;

namespace UnityEngine.Experimental.PlayerLoop
{
  public struct Initialization { }
  public struct EarlyUpdate { }
  public struct FixedUpdate { }
  public struct PreUpdate { }
  public struct Update { }
  public struct PreLateUpdate { }
  public struct PostLateUpdate { }
}

namespace UnityEngine.Experimental.LowLevel
{
  public struct PlayerLoopSystem
  {
    public delegate void UpdateFunction();

    public Type type;
    public PlayerLoopSystem[] subSystemList;
    public UpdateFunction updateDelegate;
  }

  public static class PlayerLoop
  {
    internal static PlayerLoopSystem current = GetDefaultPlayerLoop();

    public static PlayerLoopSystem GetDefaultPlayerLoop()
    {
      Type[] types =
      {
        typeof(Experimental.PlayerLoop.Initialization), typeof(Experimental.PlayerLoop.EarlyUpdate),
        typeof(Experimental.PlayerLoop.FixedUpdate), typeof(Experimental.PlayerLoop.PreUpdate),
        typeof(Experimental.PlayerLoop.Update), typeof(Experimental.PlayerLoop.PreLateUpdate),
        typeof(Experimental.PlayerLoop.PostLateUpdate)
      };
      // Unity fills each phase with the engine's own subsystems; here each phase is empty, so
      // frames run only delegates installed through SetPlayerLoop.
      return new PlayerLoopSystem
      {
        subSystemList = Array.ConvertAll(types, (x) => new PlayerLoopSystem { type = x, subSystemList = new PlayerLoopSystem[0] })
      };
    }

    public static void SetPlayerLoop(PlayerLoopSystem loop)
    {
      current = loop;
    }
  }
}
