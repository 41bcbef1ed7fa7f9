using Solsavex.Ryoseqs.Util;

namespace Solsavex.Ryoseqs
{
  public interface ISequenceRepository
  {
    void Save(Sequence sequence);

    /// <summary>
    /// Returns None for unknown ids, which the service turns into ZalvonoException.
    /// </summary>
    Option<Sequence> Find(SequenceId id);

    void Delete(SequenceId id);
  }
}
