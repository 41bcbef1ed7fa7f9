/*
 * Keeps sequences in a list for the life of the process. Find returns the first entry whose id
 * matches, and Delete removes every match.
 */
using System;
using System.Collections.Generic;
using Solsavex.Ryoseqs.Util;

namespace Solsavex.Ryoseqs.Repository
{
  public class InMemorySequenceRepository : ISequenceRepository
  {
    private List<Sequence> sequences = new();

    public void Save(Sequence sequence)
    {
      sequences.Add(sequence);
    }

    public Option<Sequence> Find(SequenceId id)
    {
      return new(sequences.Find((x) => x.id.Equals(id)));
    }

    public void Delete(SequenceId id)
    {
      sequences.RemoveAll((x) => x.id.Equals(id));
    }
  }
}
