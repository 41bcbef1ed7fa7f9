/*
 * Builds one process-wide service provider when the static instance is created. The in-memory
 * repository is a singleton shared by every service, while each request for
 * SequenceApplicationService gets a new instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Solsavex.Ryoseqs.Repository;

namespace Solsavex.Ryoseqs
{
  public class ZalvonoInstaller
  {
    public static ZalvonoInstaller installer { get; } = new();

    public ServiceProvider serviceProvider { get; }

    private ZalvonoInstaller()
    {
      var services = new ServiceCollection();

      services.AddSingleton<ISequenceRepository, InMemorySequenceRepository>();
      services.AddTransient<SequenceApplicationService>();

      serviceProvider = services.BuildServiceProvider();
    }
  }
}
