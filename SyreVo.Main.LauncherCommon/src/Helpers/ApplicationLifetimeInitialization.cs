/*
 * Logs the process's lifecycle transitions and drives the bootstrapper through them. On start it
 * reports database state, re-checks the database connection and passes that result, together with
 * the URL scheme, IP and two configured ports, to the bootstrapper's OnStarted. On stopping it
 * shuts the bootstrapper down, and on stopped it only logs. The constructor receives every
 * collaborator and reads the configuration once for later use by ApplicationStarted.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Utility.Common.Log;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using SyreVo.Main.LauncherCommon.Initializers;
using SyreVo.Main.LauncherCommon.Models;

namespace SyreVo.Main.LauncherCommon.Helpers {
    internal class ApplicationLifetimeInitialization {
        private ILogger<ApplicationLifetimeInitialization> logger;

        private DatabaseInitializer DatabaseInitializer { get; }
        private ProcessInformation ProcessInformation { get; }
        private Bootstrapper Bootstrapper { get; }
        private ServiceUrlConfiguration UrlConfiguration { get; }
        private Configuration Configuration { get; }

        public ApplicationLifetimeInitialization(
            DatabaseInitializer dbInitializer,
            ProcessInformation processInformation,
            Bootstrapper bootstrapper,
            ServiceUrlConfiguration urlConfiguration) {
            logger = Logger.Create<ApplicationLifetimeInitialization>();
            DatabaseInitializer = dbInitializer;
            ProcessInformation = processInformation;
            Bootstrapper = bootstrapper;
            UrlConfiguration = urlConfiguration;
            // The configuration is fetched a single time here, and ApplicationStarted reuses it
            // for the database settings and ports.
            Configuration = bootstrapper.GetConfiguration();
        }

        public void ApplicationStarted() {
            logger.LogInformation($"Started {ProcessInformation.Description} process type: {ProcessInformation.ProcessType}, pid: {Process.GetCurrentProcess().Id}, urls: {ProcessInformation.ApiUrls}");

            var database = Bootstrapper.GetDatabaseManager();
            // A missing database manager is only logged at debug level; the connection
            // double-check below still runs.
            if (database == null) {
                logger.LogDebug("ApplicationStarted: Database Manager has not been in initialized");
            }
            else {
                // The version is queried only after a successful connection check, but the
                // connection string is logged whenever a manager exists.
                if (database.CheckConnection().Status == OBROVIK.Utility.DomainModel.Connection.Status.Success) {
                    logger.LogDebug($"ApplicationStarted: Database Version is {database.GetDatabaseVersion()}");
                }

                database.LogConnectionString();
            }

            DatabaseSettings databaseConfig = Configuration.GetDatabaseConfig();
            // This boolean is the database status handed to OnStarted, so it is computed even when
            // the manager lookup above returned null.
            bool databaseConnectionOk = DatabaseInitializer.DoubleCheckDatabaseConnection(Bootstrapper, databaseConfig);

            // Both ports are looked up by process identifier: the first uses the master identifier
            // and the second the replica identifier.
            string httpPort = Configuration.GetPort(ProcessInformation.MASTER_PROCESS).ToString();
            string httpsPort = Configuration.GetPort(ProcessInformation.REPLICA_PROCESS).ToString();
            Bootstrapper.OnStarted(databaseConnectionOk, UrlConfiguration.TargetScheme, UrlConfiguration.Ip, httpPort, httpsPort);
        }

        public void ApplicationStopping() {
            logger.LogInformation($"Stopping {ProcessInformation.Description} process type: {ProcessInformation.ProcessType}, pid: {Process.GetCurrentProcess().Id}, urls: {ProcessInformation.ApiUrls}");
            // Shutdown happens at the stopping stage; ApplicationStopped afterwards only writes a
            // log entry.
            Bootstrapper.Shutdown();
        }

        public void ApplicationStopped() {
            logger.LogInformation($"Stopped {ProcessInformation.Description} process type: {ProcessInformation.ProcessType}, pid: {Process.GetCurrentProcess().Id}, urls: {ProcessInformation.ApiUrls}");
        }

    }
}
