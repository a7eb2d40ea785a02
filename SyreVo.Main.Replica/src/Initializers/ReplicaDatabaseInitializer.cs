using System.IO;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.DataAccess.DbManager.Abstract;
using SyreVo.Main.LauncherCommon.Initializers;

namespace SyreVo.Main.Replica.Initializers
{
    internal sealed class ReplicaDatabaseInitializer : DatabaseInitializer
    {
        protected override bool InitializeDatabase(Bootstrapper bootstrapper)
        {
            var key = base.InitializeDatabase(bootstrapper);

            // Database handling based on system startup...
            // Except when restarting by conf/GWMaintenanceRestart.json, restart will update the database directly, so no further database updates at startup.
            IDatabaseManager dbManager = bootstrapper.GetDatabaseManager();
            if (dbManager != null && !File.Exists(GetGWMaintenanceRestartJsonFile()))
                dbManager.OnStartupDbValuesUpdate();

            return key;
        }

        private string GetGWMaintenanceRestartJsonFile()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "GWMaintenanceRestart.json");
        }
    }
}
