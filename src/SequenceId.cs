/*
 * Identifies a sequence by a string, with value equality, so ids built from the same string match
 * in repository lookups. Hashing also uses the string, and a null value hashes to 0.
 */
using System;

namespace Solsavex.Ryoseqs
{
  public class SequenceId : IEquatable<SequenceId>
  {
    private string value { get; }

    public SequenceId(string value)
    {
      this.value = value;
    }

    public bool Equals(SequenceId other)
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
      // The exact type check means an instance of a subclass never equals a plain SequenceId.
      if (GetType() != obj.GetType()) return false;
      return Equals((SequenceId)obj);
    }

    public override int GetHashCode()
    {
      if (value == null) return 0;
      return value.GetHashCode();
    }
  }
}
