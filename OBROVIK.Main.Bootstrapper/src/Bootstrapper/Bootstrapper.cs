/*
 * Drives a process's startup and shutdown around its modules. InitProcessAndLoadModules loads the
 * module assemblies configured for the process type, lets each ServiceActivator register its
 * services and adds the shared singletons. It also saves the activators, modules and process type
 * that ActivateServices, StartSchedulers, OnStarted and Shutdown rely on, so it must run first.
 * The database manager is created lazily from the configuration and cached until
 * UpdateDatabaseConfig or polling clears it. While the database is down, a background loop checks
 * it every 30 seconds and restarts the host once it answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Main.ProcessController;
using OBROVIK.Utility.Communication.Clients;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.Common.Log;
using OBROVIK.Utility.DomainModel.Connection;
using OBROVIK.Utility.DomainModel.FeatureSupport;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using OBROVIK.Utility.Clustering;
using OBROVIK.Utility.DomainModel.Clustering;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using OBROVIK.Worker.Manager;

namespace OBROVIK.Main.Bootstrapper
{
    /// <summary>
    /// Loads the modules of a process, drives their service activators and owns the configuration and the database manager.
    /// </summary>
    public class Bootstrapper
    {
        /// <summary>
        /// Wait between connection checks in StartDatabaseConnectionPolling.
        /// </summary>
        private static readonly TimeSpan DatabasePollingInterval = TimeSpan.FromSeconds(30);

        private readonly ILogger<Bootstrapper> logger = Logger.Create<Bootstrapper>();
        private readonly IDatabaseManagerFactory databaseManagerFactory;
        private readonly Configuration configuration;
        private readonly List<ServiceActivator> activators = new List<ServiceActivator>();
        /// <summary>
        /// Cancelled by Shutdown; this ends the polling loop and any Delay it is awaiting.
        /// </summary>
        private readonly CancellationTokenSource polling = new CancellationTokenSource();
        /// <summary>
        /// Cached by GetDatabaseManager; set to null to force a fresh manager from the saved
        /// settings.
        /// </summary>
        private IDatabaseManager databaseManager;
        private IClusteredScheduler scheduler;
        private string processTypeDeclaration;
        /// <summary>
        /// Assemblies from the last InitProcessAndLoadModules, passed to RegisterDescriptors in
        /// ActivateServices; empty before that.
        /// </summary>
        private List<Assembly> modules = new List<Assembly>();

        public Bootstrapper(IDatabaseManagerFactory databaseManagerFactory)
        {
            this.databaseManagerFactory = databaseManagerFactory;
            this.configuration = new Configuration();
        }

        public Configuration GetConfiguration()
        {
            return configuration;
        }

        public FeatureSet GetFeatureSet()
        {
            // Case-insensitive parse of the FeatureSet setting; a missing or unknown value falls
            // back to P5.
            return Enum.TryParse(configuration.GetValue("FeatureSet"), true, out FeatureSet featureSet) ? featureSet : FeatureSet.P5;
        }

        public string GetBranding()
        {
            return configuration.GetValue("Branding");
        }

        public void UpdateDatabaseConfig(DatabaseSettings dbSettings)
        {
            configuration.SaveDatabaseConfig(dbSettings);
            // Dropping the cached manager makes the next GetDatabaseManager build one from the
            // settings just saved.
            databaseManager = null;
        }

        /// <summary>
        /// The database manager for the configured database; null when no database type is set or it can't be created.
        /// </summary>
        public IDatabaseManager GetDatabaseManager()
        {
            if (databaseManager == null)
            {
                DatabaseSettings dbSettings = configuration.GetDatabaseConfig();
                if (dbSettings.DatabaseType == DatabaseType.None)
                    return null;

                // A failed creation is logged and leaves the cache null, so the caller gets null
                // and the next call tries again.
                try
                {
                    databaseManager = databaseManagerFactory.CreateManager(dbSettings);
                }
                catch (Exception e)
                {
                    logger.LogError(e, "The database manager could not be created");
                }
            }
            return databaseManager;
        }

        public string GetConnectionString()
        {
            return GetDatabaseManager()?.GetConnectionString();
        }

        /// <summary>
        /// Loads the module assemblies listed for the process, registers the services of each one's activators
        /// and returns the assemblies (their controllers join MVC).
        /// </summary>
        public IEnumerable<Assembly> InitProcessAndLoadModules(IServiceCollection services, string processTypeDeclaration)
        {
            var assemblies = new List<Assembly>();
            // A module that fails to load is logged and skipped: it adds no activators and is not
            // returned.
            foreach (string module in configuration.GetModules(processTypeDeclaration))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.Load(new AssemblyName(module));
                }
                catch (Exception e)
                {
                    logger.LogError(e, $"Module {module} could not be loaded");
                    continue;
                }

                foreach (Type type in assembly.GetTypes().Where(t => !t.IsAbstract && typeof(ServiceActivator).IsAssignableFrom(t)))
                {
                    // The true argument allows a non-public parameterless constructor; activators
                    // are kept in load order, which ActivateServices and Shutdown follow.
                    var activator = (ServiceActivator)Activator.CreateInstance(type, true);
                    activator.Initialize(services);
                    activators.Add(activator);
                    logger.LogInformation($"Module {module}: {type.Name} ({activator.ServiceFeature}) initialized");
                }
                assemblies.Add(assembly);
            }

            // These are added after the modules' own registrations; with the default container the
            // last registration of a service is the one resolved.
            services.AddSingleton<IProcessController, ProcessController.ProcessController>();
            services.AddSingleton<IClusteredScheduler, ClusteredScheduler>();
            // Fixed at registration time: the master's URL and this process's URL, both built from
            // the configured host and port.
            services.AddSingleton<IRegistryClient>(new RegistryClient(GetProcessUrl("master"), GetProcessUrl(processTypeDeclaration)));
            services.AddSingleton<IRuleManagerClient, RuleManagerClient>();
            services.AddSingleton<ITaskManagerClient, TaskManagerClient>();
            services.AddSingleton<IRequestContainer>(ServiceRequestWorkerManager.Instance);
            // Only the master gets a watchdog; OnStarted and Shutdown use it only in that process.
            if (processTypeDeclaration == "master")
                services.AddSingleton<IWatchdog, Watchdog>();
            // Runs last and uses TryAdd, so any service already registered above or by a module
            // keeps its registration.
            RegisterImplementations(services, assemblies);
            this.processTypeDeclaration = processTypeDeclaration;
            modules = assemblies;
            return assemblies;
        }

        /// <summary>
        /// Registers each class marked [ImplementationOf] (in the modules, the assemblies they reference and those already
        /// loaded) as its service, unless a module registered that service itself.
        /// </summary>
        private static void RegisterImplementations(IServiceCollection services, IEnumerable<Assembly> assemblies)
        {
            // Loads the modules' direct references so that their types are in the AppDomain for
            // the scan below.
            foreach (AssemblyName reference in assemblies.SelectMany(a => a.GetReferencedAssemblies()).ToList())
                Assembly.Load(reference);
            string ioc = typeof(ImplementationOfAttribute).Assembly.GetName().Name;
            // Only assemblies that reference the attribute's assembly can carry
            // [ImplementationOf], so the others are skipped.
            foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == ioc)).SelectMany(a => a.GetTypes()))
            {
                ImplementationOfAttribute implementationOf = type.GetCustomAttribute<ImplementationOfAttribute>();
                // If several classes name the same service, the first one met in assembly and type
                // order wins.
                if (implementationOf != null && !type.IsAbstract)
                    services.TryAddSingleton(implementationOf.ServiceType, type);
            }
        }

        public void ActivateServices(IDependencyInjection dependencyInjection)
        {
            foreach (ServiceActivator activator in activators)
            {
                try
                {
                    // A failing activator is logged and the rest are still activated.
                    activator.Activate(dependencyInjection);
                }
                catch (Exception e)
                {
                    logger.LogError(e, $"{activator.GetType().Name} could not be activated");
                }
            }
            try
            {
                ServiceActivator.RegisterDescriptors(modules);
            }
            catch (Exception e)
            {
                logger.LogError(e, "The service descriptors could not be registered");
            }
        }

        public void StartSchedulers(IDependencyInjection dependencyInjection)
        {
            scheduler = dependencyInjection.Get<IClusteredScheduler>();
            // Blocks until the scheduler has started; skipped if none resolves.
            scheduler?.Start().Wait();
        }

        private string GetProcessUrl(string procId)
        {
            // Host and port come from the configuration for the given process id; the scheme is
            // always plain http.
            return $"http://{configuration.GetHost(procId)}:{configuration.GetPort(procId)}";
        }

        /// <summary>
        /// Checks the database until it answers, then restarts the host so that the process starts with it.
        /// </summary>
        public void StartDatabaseConnectionPolling()
        {
            logger.LogWarning("The database is not ready: polling its connection");
            // Returns at once; the loop runs on the thread pool until the database answers or
            // Shutdown cancels it.
            Task.Run(async () =>
            {
                while (!polling.IsCancellationRequested)
                {
                    // The empty continuation swallows the cancellation of Delay, so Shutdown makes
                    // the await finish instead of throwing.
                    await Task.Delay(DatabasePollingInterval, polling.Token).ContinueWith(t => { });
                    try
                    {
                        // Each round builds a new manager from the current configuration.
                        databaseManager = null;
                        // A null manager counts as not ready, so the loop waits another round.
                        if (GetDatabaseManager()?.CheckConnection().Status == Status.Successful)
                        {
                            logger.LogInformation("The database is ready: restarting the host");
                            // Polling ends after the restart request, whether or not a restarter
                            // is registered.
                            IoC.Instance()?.Get<IHostRestarter>()?.Restart();
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        logger.LogDebug($"Database polling: {e.Message}");
                    }
                }
            });
        }

        public void OnStarted(bool databaseConnectionOk, string scheme, string ip, string masterPort, string replicaPort)
        {
            logger.LogInformation($"Process started: database {(databaseConnectionOk ? "connected" : "not connected")}, {scheme}://{ip}, master port {masterPort}, replica port {replicaPort}");
            if (databaseConnectionOk)
            {
                try
                {
                    // Records this instance for the cluster; the id falls back to the machine
                    // name, and a port that is not a number throws and is logged.
                    IoC.Instance().Get<IClusteringDataAccess>().AddOrUpdateInstance(new InstanceInfo { InstanceId = IoC.Instance().Get<IInstanceManager>()?.InstanceID ?? Environment.MachineName, Protocol = scheme, IpAddress = ip, MasterPort = int.Parse(masterPort), ReplicaPort = int.Parse(replicaPort) });
                }
                catch (Exception e)
                {
                    logger.LogError(e, "This instance could not be recorded in the cluster");
                }
            }
            // A replica is started only from the master and only when a replica port is
            // configured.
            if (processTypeDeclaration == "master" && configuration.GetPort("replica") != 0)
                IoC.Instance().Get<IWatchdog>().StartReplica();
        }

        public void Shutdown()
        {
            // Cancels polling first, so no new poll round starts during shutdown.
            polling.Cancel();
            if (processTypeDeclaration == "master")
                IoC.Instance()?.Get<IWatchdog>()?.StopReplica();
            // The scheduler is stopped and awaited before the activators shut down in load order,
            // each failure logged on its own.
            scheduler?.Shutdown().Wait();
            foreach (ServiceActivator activator in activators)
            {
                try
                {
                    activator.Shutdown();
                }
                catch (Exception e)
                {
                    logger.LogError(e, $"{activator.GetType().Name} could not be shut down");
                }
            }
        }
    }
}
