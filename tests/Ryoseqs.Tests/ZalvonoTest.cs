using System.Collections.Generic;
using Xunit;

namespace Solsavex.Ryoseqs.Tests
{
  public class ZalvonoTest
  {
    [Fact]
    public void AddStepsRunOnePerMoveNextAndComplete()
    {
      var log = new List<string>();
      var zalvono = new Zalvono();
      var sequence = zalvono.Create()
        .Add(new SequenceCommand((_) => log.Add("start 1"), () => log.Add("finish 1")))
        .Add(new SequenceCommand((_) => log.Add("start 2"), () => log.Add("finish 2")));
      sequence.OnCompleted(() => log.Add("completed"));

      Assert.False(zalvono.IsCompleted());
      zalvono.MoveNext();
      Assert.Equal(new[] { "start 1", "finish 1" }, log);
      zalvono.MoveNext();
      Assert.Equal(new[] { "start 1", "finish 1", "start 2", "finish 2", "completed" }, log);
      Assert.True(zalvono.IsCompleted());
      Assert.Throws<ZalvonoException>(() => zalvono.MoveNext());
    }
  }
}
