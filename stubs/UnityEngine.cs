// Stand-in for Unity's engine (UnityEngine): the plain parts that src/ and the compiled UniRx and
// UniTask sources use. It is not Unity; StandInEngine plays the engine's own part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Cysharp.Threading.Tasks;

namespace UnityEngine
{
  public class Object
  {
    /// <summary>
    /// Acts at once here, while Unity's Destroy waits until after the current frame's update;
    /// destroying a GameObject removes each component and calls its OnDestroy.
    /// </summary>
    public static void Destroy(Object obj)
    {
      if (obj is GameObject gameObject)
      {
        foreach (var component in gameObject.components.ToArray())
        {
          Destroy(component);
        }
      }
      else if (obj is Component component)
      {
        component.gameObject?.components.Remove(component);
        // Unity sends OnDestroy as a message, to a method of that name whatever its access.
        component.GetType()
          .GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
          ?.Invoke(component, null);
      }
    }
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new();

    public T AddComponent<T>() where T : Component
    {
      // Unlike Unity, adding a component here calls no Awake or OnEnable.
      var component = (T)Activator.CreateInstance(typeof(T), true);
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public T GetComponent<T>()
    {
      foreach (var component in components)
      {
        if (component is T found) return found;
      }
      return default;
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
  }

  public class Behaviour : Component { }

  public class MonoBehaviour : Behaviour
  {
    // Runs the coroutine through UniTask's player loop, as the frames of StandInEngine run it.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
      routine.ToUniTask().Forget();
      return new Coroutine();
    }
  }

  public class YieldInstruction { }

  public sealed class Coroutine : YieldInstruction { }

  public class AsyncOperation : YieldInstruction
  {
    public bool isDone { get; protected set; }
  }

  public sealed class WaitForSeconds : YieldInstruction
  {
    private float m_Seconds;

    public WaitForSeconds(float seconds)
    {
      m_Seconds = seconds;
    }
  }

  public abstract class CustomYieldInstruction : IEnumerator
  {
    public abstract bool keepWaiting { get; }

    public object Current => null;

    public bool MoveNext() => keepWaiting;

    public void Reset() { }
  }

  public sealed class WaitWhile : CustomYieldInstruction
  {
    private readonly Func<bool> predicate;

    public WaitWhile(Func<bool> predicate)
    {
      this.predicate = predicate;
    }

    public override bool keepWaiting => predicate();
  }

  public static class Time
  {
    public static float deltaTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static int frameCount { get; internal set; }
  }

  public static class Application
  {
    /// <summary>
    /// Fixed here: Unity gives false in the editor outside play mode, and its dataPath is the
    /// project's Assets or game data folder, not the executable's directory.
    /// </summary>
    public static bool isPlaying => true;
    public static string dataPath => AppContext.BaseDirectory;
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.Error.WriteLine(message);
    public static void LogAssertion(object message) => Console.Error.WriteLine(message);
    public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
  }

  public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }

  [AttributeUsage(AttributeTargets.Method)]
  public class RuntimeInitializeOnLoadMethodAttribute : Attribute
  {
    public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class DisallowMultipleComponentAttribute : Attribute { }

  public class Collision { }
  public class Collision2D { }
  public class Collider { }
  public class Collider2D { }
  public class Animator { }
  public class Joint2D { }
}
