/*
 * Builds, starts and shuts down the Kestrel web host for a launcher process. InitHostBuilder sets
 * the listening URLs, the HTTPS certificate, and the content and web roots. InitWebServices then
 * registers MVC with the module assemblies the bootstrapper loads, shared singletons and options
 * read from config files, builds the host, creates the IoC container from its services, and starts
 * workers, services and schedulers. Run blocks in StartService and always passes through
 * StopService, which may relaunch the master process or exit with code 5 when a restart was
 * requested. AppSettings take the database state from a DatabaseInitializer, so its cached status
 * decides whether a connection string is exposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Text;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Main.ProcessController;
using OBROVIK.UI.ApiGate;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.Logging;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.Common.Log;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OBROVIK.Worker.Manager;
using Serilog;
using SyreVo.Main.LauncherCommon.Helpers;
using SyreVo.Main.LauncherCommon.Models;
using SyreVo.Utility.DomainModel.Settings;


namespace SyreVo.Main.LauncherCommon.Initializers
{
    public class WebApiInitializer
    {
        /// <summary>
        /// Resolved against the working directory. LoadGatewaySettings reads this file and writes
        /// defaults back to it when the file is missing or fails validation.
        /// </summary>
        private const string GatewaySettingsFile = @"conf/gateway_setting.json";
        #region Fields
        private Microsoft.Extensions.Logging.ILogger<WebApiInitializer> logger;
        private ConsoleLog<WebApiInitializer> console;
        #endregion

        #region Constructors
        public WebApiInitializer()
        {
            this.logger = Logger.Create<WebApiInitializer>();
            this.console = new ConsoleLog<WebApiInitializer>(logger);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns an unbuilt builder so InitWebServices can still add services before Build.
        /// GetHostUrls also stores the chosen URLs on processInfo.ApiUrls as a side effect.
        /// </summary>
        internal IWebHostBuilder InitHostBuilder(Configuration configuration, ServiceUrlConfiguration urlConfiguration, ProcessInformation processInfo)
        {
            var currentDirectory = Directory.GetCurrentDirectory();
            var webRoot = Path.Combine(currentDirectory, configuration.GetWwwRoot(processInfo.ProcessTypeDeclaration));
            var baseUrl = GetHostUrls(urlConfiguration, processInfo);
            // Used only for logging through the secure logger; the host does not listen on this
            // URL.
            var targetUrl = $"{urlConfiguration.TargetScheme}://localhost:{urlConfiguration.TargetPort}";

            this.logger.LogInformation($"OBROVIK process: [{processInfo.ProcessType}]    pid: [{Process.GetCurrentProcess().Id}]    url: [{baseUrl}]");
            this.logger.SecureLogInformation($"Localhost: {targetUrl:secure}");

            return new WebHostBuilder()
                .UseKestrel(options =>
                {
                    // With HTTPS enabled, an extra listener on all interfaces is added on
                    // HttpsPort with the configured certificate; HttpsPort.Value throws if the
                    // port has no value.
                    if (urlConfiguration.IsHttps)
                    {
                        options.Listen(IPAddress.Any, urlConfiguration.HttpsPort.Value, listenOptions =>
                        {
                            var httpsOptions = new HttpsConnectionAdapterOptions
                            {
                                ServerCertificate = urlConfiguration.Certificate
                            };

                            Version osVersion = Environment.OSVersion.Version;

                            if (Environment.OSVersion.Platform == PlatformID.Win32NT && osVersion.Major == 6 && osVersion.Minor == 1)
                            {
                                httpsOptions.SslProtocols |= SslProtocols.Tls; // Also allow TLS 1.0 on Windows 7 due to limitations of the OS
                            }

                            listenOptions.UseHttps(httpsOptions);
                        });
                    }
                })
                .UseContentRoot(currentDirectory)
                .UseWebRoot(webRoot)
                .UseUrls(baseUrl)
                .UseStartup<Startup>()
                .UseIISIntegration()
                .ConfigureLogging(logging => logging.AddSerilog());
        }


        internal IWebHost InitWebServices(Bootstrapper bootstrapper, IWebHostBuilder builder, 
                                          HostRestarter restarter, IDatabaseManagerFactory databaseManagerFactory, ServiceUrlConfiguration urlConfiguration, 
                                          DatabaseInitializer dbInitializer, ProcessInformation processInfo)
        {
            // The delegate runs during Build, so module loading, settings files and logging rules
            // are processed at that point, not when this method is entered.
            var host = builder.ConfigureServices(services =>
            {
                IMvcBuilder mvcBuilder = this.ConfigureMvcBuilder(services).AddNewtonsoftJson().AddMvcOptions(o => o.EnableEndpointRouting = false);

                // Each assembly returned by module loading is added as an MVC application part so
                // that its controllers are discovered.
                foreach (var assembly in bootstrapper.InitProcessAndLoadModules(services, processInfo.ProcessTypeDeclaration))
                {
                    mvcBuilder.AddApplicationPart(assembly);
                }

                services.AddSingleton<IHostRestarter>(restarter);
                services.AddSingleton<IDatabaseManagerFactory>(databaseManagerFactory);

                var applicationLifetimeInit = new ApplicationLifetimeInitialization(dbInitializer, processInfo, bootstrapper, urlConfiguration);
                services.AddSingleton<ApplicationLifetimeInitialization>(applicationLifetimeInit);

                // The AppSettings delegate runs when the options are first resolved, so the
                // database double-check happens then and not during Build.
                services.Configure<AppSettings>(appSettings =>
                {
                    this.ConfigureAppSettings(bootstrapper, dbInitializer, urlConfiguration, appSettings);
                });
                
                // Gateway and logging settings are read once here, during Build, and copied into
                // each options instance through Assign.
                GatewaySettings gatewaySettings = LoadGatewaySettings();
                services.Configure<GatewaySettings>(settings => settings.Assign(gatewaySettings));

                LoggingConfiguration loggingConfiguration = this.LoadLoggingConfiguration();
                services.Configure<LoggingConfiguration>(settings => settings.Assign(loggingConfiguration));

                LogConfigurator.ConfigureLoggingRules(services);

            }).Build();

            // Order matters: the IoC wrapper must exist before the worker engine, service
            // activation and schedulers, because all three resolve through IoC.Instance().
            IoC.CreateIoC(InversionOfControl.Instance(host.Services));
            ServiceRequestWorkerManager.Instance.StartWorkerEngine(IoC.Instance().Get<ILogger<OBROVIK.Worker.Manager.Abstract.IWorkerManager>>());
            bootstrapper.ActivateServices(IoC.Instance());
            bootstrapper.StartSchedulers(IoC.Instance());



            return host;
        }

        /// <summary>
        /// Reads conf/logging.json. A missing or unreadable file is logged and replaced by a
        /// configuration with no special rules.
        /// </summary>
        private LoggingConfiguration LoadLoggingConfiguration()
        {
            var path = Path.Combine(Directory.GetCurrentDirectory(), "conf", "logging.json");

            try
            {
                var configuration = JsonConvert.DeserializeObject<LoggingConfiguration>(File.ReadAllText(path));
                // JSON arrays inside rule arguments are deserialized as JArray and are converted
                // to string arrays; for example, ["a","b"] becomes string[] { "a", "b" }. Scalar
                // arguments are left as deserialized.
                foreach (SpecialLoggingRule specialRule in configuration.SpecialRules)
                {
                    for (var i = 0; i < specialRule.Arguments.Length; i++)
                    {
                        if (specialRule.Arguments[i] is JArray arrayArg)
                        {
                            specialRule.Arguments[i] = arrayArg.Values<string>().ToArray();
                        }
                    }
                }

                return configuration;
            }
            catch (Exception exp)
            {
                logger.SecureLogError(exp, $"Unexpected exception during load \"logging.json\"");
                return new LoggingConfiguration
                {
                    SpecialRules = new List<SpecialLoggingRule>()
                };
            }

        }

        /// <summary>
        /// StopService runs even if the host throws, so the shutdown message, the log flush and any
        /// requested restart always happen.
        /// </summary>
        internal void Run(Bootstrapper bootstrapper, IWebHost host, HostRestarter restarter, DatabaseInitializer dbInitializer, 
                          ProcessInformation processInfo)
        {
            try
            {
                this.StartService(bootstrapper, host, restarter, dbInitializer, processInfo);
            }
            finally
            {
                this.StopService(restarter, processInfo);
            }
        }

        /// <summary>
        /// Starts the service. 
        /// </summary>
        protected virtual void StartService(Bootstrapper bootstrapper, IWebHost host, HostRestarter restarter, DatabaseInitializer dbInitializer, 
                                            ProcessInformation processInfo)
        {
            // Blocks until the host shuts down.
            host.Run();
        }

        /// <summary>
        /// Stops the service
        /// </summary>
        protected virtual void StopService(HostRestarter restarter, ProcessInformation processInfo)
        {
            // When the process was not started by a service, a restart launches the master process
            // through IoC before this process ends. Under a service, the process instead exits
            // with code 5 after logging is flushed.
            if (restarter.RestartRequested && !processInfo.IsStartedByService)
            {
                logger.LogInformation("RestartRequested: Execute MASTER_PROCESS...");
                var processController = IoC.Instance().Get<IProcessController>();
                processController.Execute(ProcessInformation.MASTER_PROCESS, null, null, null);
            }

            Console.ForegroundColor = ConsoleColor.Magenta;
            Console.WriteLine();
            this.console.Info("-----------------------------------------------------------------------");
            this.console.Info(processInfo.Description + " process has been terminated");
            this.console.Info("-----------------------------------------------------------------------");

            // Flushed before the possible Environment.Exit below so that buffered log events are
            // written.
            Log.CloseAndFlush();

            if (restarter.RestartRequested && processInfo.IsStartedByService)
            {
                Environment.Exit(5);
            }
        }

        protected virtual IMvcBuilder ConfigureMvcBuilder(IServiceCollection services)
        {
            return services.AddMvc();
        }

        protected virtual void ConfigureAppSettings(Bootstrapper bootstrapper, DatabaseInitializer dbInitializer, 
                                                    ServiceUrlConfiguration urlConfiguration, AppSettings appSettings)
        {
            try
            {
                Configuration config = bootstrapper.GetConfiguration();
                DatabaseSettings dbConfig = config.GetDatabaseConfig();

                // Stays null unless the re-check passes, so a non-null connection string signals a
                // usable database.
                appSettings.ConnectionString = null;
                if (dbInitializer.DoubleCheckDatabaseConnection(bootstrapper, dbConfig))
                {
                    appSettings.ConnectionString = bootstrapper.GetConnectionString();
                }

                appSettings.DatabaseSettings = dbConfig;
                appSettings.QuartzSettings = config.GetQuartzSettings();
                appSettings.DORDALIXUrlPattern = config.GetDORDALIXUrlPattern();
                appSettings.FeatureSet = bootstrapper.GetFeatureSet();
                appSettings.Branding = bootstrapper.GetBranding();
                appSettings.TrustedCertificatesThumbprintsRegistryKey = "SyreVo Trusted Certificates";
                appSettings.DORDALIXConnectionPort = config.GetDordalixConnectionPort();
                appSettings.IsSecureMode = config.IsSecureMode();

            }
            catch (Exception e)
            {
                // Logs the error together with the IL offsets of every frame, then rethrows so
                // that options resolution fails.
                logger.LogCritical($"AppSettings initialization error {e}, \nIL Offsets:\n{GetStackTraceILOffsets(e)}");
                throw;
            }
        }

        /// <summary>
        /// Returns validated settings from the file. If the file is missing or fails validation,
        /// defaults are written to it and returned; on any other read error, defaults are returned
        /// without writing.
        /// </summary>
        protected virtual GatewaySettings LoadGatewaySettings()
        {
            var path = Path.Combine(Directory.GetCurrentDirectory(), GatewaySettingsFile);
            try
            {
                if (File.Exists(path))
                {
                    var gatewaySettings = JsonConvert.DeserializeObject<GatewaySettings>(File.ReadAllText(path));
                    Validator.ValidateObject(gatewaySettings, new ValidationContext(gatewaySettings), true);
                    return gatewaySettings;
                }
            }
            catch (ValidationException exp)
            {
                logger.LogError(exp, $"Invalid settings found in \"{GatewaySettingsFile}\" file");
            }
            catch (Exception exp)
            {
                logger.LogError(exp, $"Unexpected exception occured while loading \"{GatewaySettingsFile}\" file");
                return GatewaySettings.GetDefaultValue();
            }

            // Reached when the file is missing or failed validation; a failed write is only
            // logged.
            GatewaySettings result = GatewaySettings.GetDefaultValue();
            try
            {
                string value = JsonConvert.SerializeObject(result);
                File.WriteAllText(path, value);
            }
            catch (Exception exp)
            {
                logger.LogError(exp, $"Unexpected exception occured while saving \"{GatewaySettingsFile}\" file");
            }
            // The defaults are validated too, so invalid defaults surface here as an exception.
            Validator.ValidateObject(result, new ValidationContext(result), true);
            return result;
        }

        private string GetHostUrls(ServiceUrlConfiguration urlConfiguration, ProcessInformation processInfo)
        {
            // With HTTPS and a registry host URL, all available URLs are joined with semicolons,
            // the separator UseUrls accepts; otherwise only the target URL is used. For example,
            // two URLs give "u1;u2".
            var apiUrls = urlConfiguration.IsHttps && !string.IsNullOrWhiteSpace(processInfo.RegistryHostUrl)
                          ? string.Join(";", urlConfiguration.GetAvailableUrls().ToArray())
                          : urlConfiguration.GetTargetUrl();

            return processInfo.ApiUrls = apiUrls;
        }


        /// <summary>
        /// Builds a trace of method names with IL offsets, innermost exception first, because the
        /// recursion descends before appending. Each exception's block ends with --end--, and one
        /// shared StringBuilder collects all levels.
        /// </summary>
        private static string GetStackTraceILOffsets(Exception ex, StringBuilder sb = null)
        {
            if (sb == null)
                sb = new StringBuilder();

            if (ex.InnerException != null)
                GetStackTraceILOffsets(ex.InnerException, sb);

            var st = new StackTrace(ex);
            StackFrame[] frames = st.GetFrames();
            foreach (StackFrame sf in frames)
            {
                MethodBase mb = sf.GetMethod();
                if (mb != null)
                    sb.AppendLine($"{mb.DeclaringType?.Name}.{mb.Name}() +0x{sf.GetILOffset():x}");
            }

            sb.AppendLine("--end--");
            return sb.ToString();
        }
        #endregion
    }
}
