using OBROVIK.Main.Bootstrapper;
using OBROVIK.Service.SystemConfiguration.Services.Abstract;
using OBROVIK.Utility.Ioc;

namespace OBROVIK.Service.SystemConfiguration.Services
{
    /// <summary>Restarts the web host of this process through the launcher's IHostRestarter (its modules are activated again).</summary>
    [ImplementationOf(typeof(IRestartService))]
    public class RestartService : IRestartService
    {
        public void RestartHosts()
        {
            IoC.Instance().GetRequiredService<IHostRestarter>().Restart();
        }
    }
}
