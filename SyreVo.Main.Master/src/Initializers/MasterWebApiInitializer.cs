/*
 * Starts the master web host after rechecking the database connection; if the check fails, it
 * starts connection polling instead of stopping.
 */
using Microsoft.AspNetCore.Hosting;

using OBROVIK.Main.Bootstrapper;

using SyreVo.Main.LauncherCommon.Initializers;
using SyreVo.Main.LauncherCommon.Models;

namespace SyreVo.Main.Master.Initializers
{
    sealed class MasterWebApiInitializer : WebApiInitializer
    {
        protected override void StartService(Bootstrapper bootstrapper, IWebHost host, HostRestarter restarter, DatabaseInitializer dbInitializer, ProcessInformation processInfo)
        {
            bool isSyncedSuccessfully = dbInitializer.DoubleCheckDatabaseConnection(bootstrapper, bootstrapper.GetConfiguration().GetDatabaseConfig());

            if(!isSyncedSuccessfully)
            {
                bootstrapper.StartDatabaseConnectionPolling();
            }

            // Reached on both paths, so the API starts even while the database is unreachable; Run
            // blocks until the host shuts down.
            host.Run();
        }
    }
}
