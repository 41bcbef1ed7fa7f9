/*
 * Contract for building a sequence of tasks. Each Add or Connect method appends a task and returns
 * the same sequence, so calls can be chained.
 */
using System;

namespace Solsavex.Ryoseqs
{
  public interface ISequence : IEquatable<ISequence>
  {
    // Sequenceを識別するid
    public SequenceId id { get; }

    // Sequenceの接続の有無
    public bool connectPrevSequence { get; }

    // Taskを追加する
    public ISequence Add(SequenceCommand command);

    public ISequence AddWait(SequenceWaitCommand command);

    public ISequence AddWhile(SequenceWhileCommand command);

    // Taskを接続する
    public ISequence Connect(SequenceCommand command);

    /// <summary>
    /// The first task is started when the previous one finishes, and it stays running until its
    /// start callback calls the finish action.
    /// </summary>
    public ISequence ConnectWait(SequenceWaitCommand command);

    public ISequence ConnectWhile(SequenceWhileCommand command);

    // Sequenceが終了したときの処理
    public void OnCompleted(Action onComplete);
  }
}
