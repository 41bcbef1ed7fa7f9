/*
 * A mutable box that may hold a value, where null means None. Match picks a branch, Set and Get
 * replace or read the value, and SetInArrayIndex moves the value to an array slot.
 */
using System;

namespace Solsavex.Ryoseqs.Util
{
  public class Option<T> : IEquatable<Option<T>>
  {
    private T value;

    public Option(T value)
    {
      this.value = value;
    }

    /// <summary> nullだったらNoneが実行される </summary>
    public void Match(Action<T> Some = null, Action None = null)
    {
      // For a value-type T this test is always true, so None only arises for reference types.
      if (value != null)
      {
        Some?.Invoke(value);
      }
      else
      {
        None?.Invoke();
      }
    }

    public void Set(T value)
    {
      this.value = value;
    }

    public T Get()
    {
      return value;
    }

    public void SetInArrayIndex(T[] values, int index)
    {
      var maxIndex = values.Length - 1;
      // An index past the end gives None. For a 3-element array, index 3 exceeds maxIndex 2.
      if (index > maxIndex)
      {
        Set(default);
        return;
      }
      Set(values[index]);
    }

    public bool Equals(Option<T> other)
    {
      if (other == null) return false;
      if (ReferenceEquals(other, this)) return true;
      if (!Equals(value, other.value)) return false;
      return true;
    }

    public override bool Equals(Object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(obj, this)) return true;
      if (GetType() != obj.GetType()) return false;
      return Equals((Option<T>)obj);
    }

    public override int GetHashCode()
    {
      if (value == null) return 0;
      return value.GetHashCode();
    }
  }
}
