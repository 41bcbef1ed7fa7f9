/*
 * Identifies a task by a string, with value equality. Sequence uses it to find a task's position,
 * and it lets a Reset copy match the original.
 */
using System;

namespace Solsavex.Ryoseqs
{
  public class TaskId : IEquatable<TaskId>
  {
    private string value { get; }

    public TaskId(string value)
    {
      this.value = value;
    }

    public bool Equals(TaskId other)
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
      // The exact type check means an instance of a subclass never equals a plain TaskId.
      if (GetType() != obj.GetType()) return false;
      return Equals((TaskId)obj);
    }

    public override int GetHashCode()
    {
      if (value == null) return 0;
      return value.GetHashCode();
    }
  }
}
