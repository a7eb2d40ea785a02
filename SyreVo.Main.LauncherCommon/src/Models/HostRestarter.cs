using Microsoft.AspNetCore.Hosting;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Utility.Ioc;

namespace SyreVo.Main.LauncherCommon.Models {
    /// <summary>
    /// Stops the web host and marks the restart, which StopService then carries out.
    /// </summary>
    public class HostRestarter : IHostRestarter {
        public bool RestartRequested { get; private set; }

        public void Restart() {
            RestartRequested = true;
            IoC.Instance().Get<IApplicationLifetime>().StopApplication();
        }
    }
}
