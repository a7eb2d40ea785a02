/*
 * Runs one gateway process from start to finish: it loads the configuration through a
 * bootstrapper, works out where a replica finds the master, prepares the database, gets a
 * certificate, builds the service URLs, then hands everything to the web API initializer to build,
 * wire and run the host. Run creates the bootstrapper, database manager factory, URL configuration
 * and restarter once and passes them to several steps. The order matters: the certificate is made
 * after InitializeDatabase has run, and the host builder needs the URL configuration built from
 * that certificate.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Service.SystemConfiguration.Services;
using OBROVIK.Utility.Common.Log;
using SyreVo.DataAccess.DbManager;
using SyreVo.Main.LauncherCommon.Helpers;
using SyreVo.Main.LauncherCommon.Initializers;
using SyreVo.Main.LauncherCommon.Models;

namespace SyreVo.Main.LauncherCommon
{
    /// <summary>
    /// Starts a process: database, certificate, ports, web host with its modules, then runs it until it stops.
    /// </summary>
    public class SyreVoProcess
    {
        /// <summary>
        /// Raw command-line arguments, passed on unchanged to ProcessInformation.
        /// </summary>
        private readonly string[] commandLine;
        private readonly DatabaseInitializer dbInitializer;
        private readonly WebApiInitializer webApi;
        /// <summary>
        /// Compared with Replica in Run to decide whether a registry URL is built.
        /// </summary>
        private readonly ProcessType processType;

        public SyreVoProcess(string[] commandLine, DatabaseInitializer dbInitializer, WebApiInitializer webApi, ProcessType processType)
        {
            this.commandLine = commandLine;
            this.dbInitializer = dbInitializer;
            this.webApi = webApi;
            this.processType = processType;
        }

        public void Run()
        {
            var dbManagerFactory = new GwDatabaseManagerFactory();
            var bootstrapper = new Bootstrapper(dbManagerFactory);
            Configuration configuration = bootstrapper.GetConfiguration();
            string registryHostUrl = processType == ProcessType.Replica
                ? $"http://{configuration.GetHost(ProcessInformation.MASTER_PROCESS)}:{configuration.GetPort(ProcessInformation.MASTER_PROCESS)}"
                : null;
            var processInfo = new ProcessInformation(commandLine, processType, registryHostUrl);
            Logger.Create<SyreVoProcess>().LogInformation($"Starting {processInfo.Description} process");

            dbInitializer.InitializeDatabase(bootstrapper, out bool isFatal, out bool dbCorrupted);

            X509Certificate2 certificate = new CertificateGenerator(bootstrapper, dbInitializer, new SystemSecurityService()).GetCertificate(false);
            // Combines the certificate, the bootstrapper's feature set and the process type
            // declaration; the result is used by both the host builder and the service setup.
            ServiceUrlConfiguration urlConfiguration = new ServiceUrlFactory(bootstrapper).CreateServiceUrlConfig(certificate, bootstrapper.GetFeatureSet(), processInfo.ProcessTypeDeclaration);
            // The same restarter instance goes to both InitWebServices and Run.
            var restarter = new HostRestarter();

            IWebHostBuilder builder = webApi.InitHostBuilder(configuration, urlConfiguration, processInfo);
            IWebHost host = webApi.InitWebServices(bootstrapper, builder, restarter, dbManagerFactory, urlConfiguration, dbInitializer, processInfo);
            webApi.Run(bootstrapper, host, restarter, dbInitializer, processInfo);
        }
    }
}
