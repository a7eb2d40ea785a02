/*
 * Sets up the gateway feature. It registers the gateway's services as singletons, and on
 * activation it schedules a startup routine and makes sure recurring jobs exist. The startup
 * routine runs on a background task once the host has started. It checks the database, then looks
 * at marker JSON files in the conf folder in a fixed order (uninstall, preconfigured gateway,
 * migration, existing registration). From that it decides whether to uninstall, register the
 * gateway through SetupGateway, or resynchronise an existing registration through GatewayRestart.
 * SetupGateway builds a registration request from a ReviewModel, then writes audit events, starts
 * the stone, posts agent configuration and seeds discovery or sync work. GatewayRestart pulls the
 * agent data and re-applies group names, auto-upgrade, reserved-task, discovery and device state.
 * Every dependency is resolved from IoC.Instance() at call time rather than injected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.AuditLog;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using OBROVIK.Utility.DomainModel.Discovery;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.DataAccess.Data.Abstract;
using IDeviceDataAccess = SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess;
using SyreVo.DataAccess.Data.Device;
using SyreVo.DataAccess.Data.DeviceList;
using SyreVo.DataAccess.Data.Gateway;
using SyreVo.DataAccess.Data.GatewayInfoAnonymization;
using SyreVo.DataAccess.Data.ReservedTasks;
using SyreVo.Service.Gateway.GWSetup;
using SyreVo.Service.Gateway.GWSetup.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal;
using SyreVo.Service.Gateway.DORDALIXSync.Synchronizer;
using SyreVo.Service.Gateway.Service;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Service.Settings.Services.Abstract;
using SyreVo.Utility.Communication.Routes;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.ReservedTasks;
using SyreVo.Worker.GatewayLogs.Services;
using SyreVo.Worker.GatewayLogs.Services.Abstract;


namespace SyreVo.Service.Gateway.Activation
{
    /// <summary>
    /// Plugs into the ServiceActivator lifecycle through the three Internal overrides. It keeps no
    /// instance state, so each method resolves what it needs from IoC.Instance() when it runs, and
    /// the container must already be built by then.
    /// </summary>
    public class GatewayServiceActivator : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.NetGateway;

        /// <summary>
        /// Returns TRUE if the Security mode enabled
        /// </summary>
        /// <returns>True if the security mode is enabled, otherwise false</returns>
        public bool IsSecureMode => IoC.Instance().Get<IOptions<AppSettings>>().Value.IsSecureMode;

        public GatewayServiceActivator()
        {
        }

        protected override void InitializeInternal(IServiceCollection services)
        {
            // Delegates to the static RegisterServices, which can also be called without an
            // activator instance.
            RegisterServices(services);
        }

        /// <summary>
        /// Registers services into IoC container.
        /// </summary>
        /// <param name="services">Specifies <see cref="IServiceCollection"/> object.</param>
        public static void RegisterServices(IServiceCollection services)
        {
            // Every registration below is a singleton, so each interface resolves to one shared
            // instance for the container's lifetime. IDeviceDataAccess here is the SyreVo
            // interface chosen by the alias in the using directives.
            services.AddSingleton<IGatewayService, GatewayService>();
            services.AddSingleton<IGatewayDataAccess, GatewayDataAccess>();
            services.AddSingleton<IDeviceListDataAccess, DeviceListDataAccess>();
            services.AddSingleton<IDeviceDataAccess, DeviceDataAccess>();
            services.AddSingleton<IAgentInformationManager, AgentInformationManager>();
            services.AddSingleton<ISetupManager, SetupManager>();
            services.AddSingleton<IGatewayLogsWorkerService, GatewayLogsWorkerService>();
            services.AddSingleton<IPollingIntervalUpdator, PollingIntervalUpdator>();
            services.AddSingleton<IStoneService, StoneService>();
            services.AddSingleton<IGatewayProxyService, GatewayProxyService>();
            services.AddSingleton<ITaskHelper, TaskHelper>();
            services.AddSingleton<IConfigFilesService, ConfigFilesService>();
            services.AddSingleton<IJavaGwService, JavaGwService>();
            services.AddSingleton<IReservedTaskScheduler, ReservedTaskScheduler>();
            services.AddSingleton<IGatewayLogService, GatewayLogService>();
            services.AddSingleton<IReservedTaskClient, ReservedTaskClient>();
            services.AddSingleton<IReservedTaskDataAccess, ReservedTaskDataAccess>();
            services.AddSingleton<IReservedTaskConfiguratonDataAccess, ReservedTaskConfiguratonDataAccess>();
            services.AddSingleton<IReservedTaskService, ReservedTaskService>();
            services.AddSingleton<IGatewayInfoAnonymizationService, GatewayInfoAnonymizationService>();
            services.AddSingleton<IGatewayInfoAnonymizationConfigurationDataAccess, GatewayInfoAnonymizationConfigurationDataAccess>();
        }

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            // The startup routine is deferred until the host raises ApplicationStarted, so it runs
            // only after the host is up. The three scheduling calls below run synchronously during
            // activation, before that routine.
            IoC.Instance().Get<Microsoft.Extensions.Hosting.IHostApplicationLifetime>().ApplicationStarted.Register(AutoRegisterGWDiscoverDevices);
            // CreateEnhanceLogJob and EnsureExistenceStoneCheckJob each check for an existing job
            // before creating one, so repeated activations do not add duplicates.
            CreateEnhanceLogJob();
            EnsureExistenceStoneCheckJob();
            TryScheduleReservedSyncJob();
        }

        protected override void ShutdownInternal()
        {
        }

        public void AutoRegisterGWDiscoverDevices()
        {
            // Runs on a thread-pool task and returns at once, so the ApplicationStarted callback
            // is not blocked. At most one of the branches below runs per start. Nothing happens at
            // all when the database is not reachable.
            Task.Run(() =>
            {
                // Resolved before the try because the outer catch also uses _gatewayService and
                // _setUpManager.
                var _logger = IoC.Instance().Get<ILogger<GatewayServiceActivator>>();
                var _gatewayService = IoC.Instance().Get<IGatewayService>();
                var _setUpManager = IoC.Instance().Get<ISetupManager>();
                try
                {
                    bool IsConnectedToDB = _gatewayService.IsDBConnected();
                    _logger.LogDebug("Database connection status:" + IsConnectedToDB);
                    if (IsConnectedToDB)
                    {
                        // The uninstall marker takes precedence over every other file. It is
                        // deleted before UninstallSyreVo runs, so a failing uninstall is not
                        // retried from the marker on the next start.
                        if (File.Exists(GetUninstallSyreVoJsonFile()))
                        {
                            _logger.LogDebug("Unisntall SyreVo JSON file exists");
                            File.Delete(GetUninstallSyreVoJsonFile());
                            _gatewayService.UninstallSyreVo();
                        }
                        else if (File.Exists(GetPreConfigurredGWJsonFile()))
                        {
                            // Moves setup to the registering step and then pauses five seconds
                            // before reading the preconfigured file. The file itself is removed
                            // inside SetupGateway, both after a failed CreateGateway and after a
                            // successful one.
                            _logger.LogDebug("Setting the Step to REGISTERING");
                            _setUpManager.Registering();
                            Thread.Sleep(5000);
                            _logger.LogDebug("Deserializing the json file to review model");
                            // A malformed file makes Newtonsoft throw. The outer catch handles it,
                            // and the file stays in place.
                            ReviewModel review = Newtonsoft.Json.JsonConvert.DeserializeObject<ReviewModel>(File.ReadAllText(GetPreConfigurredGWJsonFile()));
                            SetupGateway(review, _gatewayService, _setUpManager, _logger);
                        }
                        else if (File.Exists(GetMigrationJsonFile()))
                        {
                            // The migration marker holds the migration type and the Java gateway
                            // install location used below.
                            var migrationDetails = Newtonsoft.Json.JsonConvert.DeserializeObject<GWMigration>(File.ReadAllText(GetMigrationJsonFile()));
                            // Non-null gateway info means registration already happened in an
                            // earlier run. Only the post-registration part of the migration is
                            // finished here: the optional Java gateway uninstall, removing the
                            // marker, marking setup finished, and the restart synchronisation.
                            if (_gatewayService.GetGatewayInfo() != null)
                            {
                                //if uninstall JavaGw and .conf files were deleted in single action, still the UninstallJavaGw() method will be called,
                                //so check that uninstall operation is in progress or not
                                var uninstallJavaGWInProgress = migrationDetails.MigrationType == GWMigrationType.RegistrationWithUnInstall;
                                // The flag ends up true only when the type is
                                // RegistrationWithUnInstall and UninstallJavaGw returns true.
                                // GatewayRestart then skips StartStone, because
                                // OnUninstallJavaGwCompleted starts the stone instead.
                                if (uninstallJavaGWInProgress)
                                {
                                    uninstallJavaGWInProgress = IoC.Instance().GetRequiredService<IJavaGwService>()
                                        .UninstallJavaGw(migrationDetails.JavaGWLocation, OnUninstallJavaGwCompleted);
                                }
                                File.Delete(GetMigrationJsonFile());
                                _setUpManager.Finished();
                                GatewayRestart(_gatewayService, _logger, uninstallJavaGWInProgress);
                                // Returning here keeps the already-registered branch further down
                                // from running in the same start.
                                return;
                            }
                            //java gw migration
                            if (migrationDetails.MigrationType == GWMigrationType.MigrateAndInstall)
                            {
                                _logger.LogInformation("Setting the Step to REGISTERING");
                                _setUpManager.Registering();
                                Thread.Sleep(5000);
                                // model stays null only when the catch below returns, so
                                // SetupGateway always receives a built model.
                                ReviewModel model = null;
                                try
                                {
                                    //hard coding the Tmms, as we dont have any other options other than specifying it specifically.
                                    //There is one other option is to give the path and get the full path base on the installation, but this is for migration is for old version of Java Gw, 
                                    //so we do it differentely here
                                    var migrationSrcPath = System.IO.Path.Combine(migrationDetails.JavaGWLocation, "TMMSDB");
                                    // The Java gateway settings are read from the TMMSDB folder
                                    // under the recorded Java gateway location.
                                    var javaGwSettings = IoC.Instance().GetRequiredService<IJavaGwService>().ReadJavaGwSettings(migrationSrcPath);
                                    // CreateGateway needs both values. Throwing routes control to
                                    // the catch, which logs the error and calls
                                    // RestartGatewayOnError(true) instead of registering.
                                    if (string.IsNullOrWhiteSpace(javaGwSettings.Url) || string.IsNullOrWhiteSpace(javaGwSettings.AccessCode))
                                    {
                                       throw new Exception("Url or AccessCode is empty in JavaGW");
                                    }

                                    // A non-empty ProxyHost selects ConnectThroughProxy and fills
                                    // ProxyInformation; otherwise Proxy is null and DirectConnect
                                    // is used.
                                    var isProxyEnabled = !string.IsNullOrEmpty(javaGwSettings.ProxyHost);
                                    // The EULA is marked accepted, and the connection mode is
                                    // fixed to USBDevice. Mode maps to AsManage as Manage to true,
                                    // Monitor to false, and any other value or null to null.
                                    // AsDordalixDevice is true whenever Mode is non-null. Example:
                                    // Mode Monitor gives AsDordalixDevice true and AsManage false.
                                    model = new ReviewModel
                                    {
                                        Eula = new EulaModel
                                        {
                                            IsEulaAccepted = true,
                                        },
                                        Connection = new ConnectionModel
                                        {
                                            SinglePointCommunication = javaGwSettings.SinglePointOfCommunication,
                                            Proxy = isProxyEnabled ? new ProxyInformation
                                            {
                                                Host = javaGwSettings.ProxyHost,
                                                Port = javaGwSettings.ProxyPort,
                                                UserName = javaGwSettings.ProxyUser,
                                                Password = javaGwSettings.ProxyPassword
                                            }
                                            : null,
                                            Type = isProxyEnabled ? DORDALIXConnectionType.ConnectThroughProxy : DORDALIXConnectionType.DirectConnect
                                        },
                                        ConnectionModeStepModel = new ConnectionModeStepModel
                                        {
                                            AsDordalixDevice = javaGwSettings.Mode != null,
                                            AsManage = javaGwSettings.Mode == GwMode.Manage ? true : ((javaGwSettings.Mode == GwMode.Monitor) ? false : (bool?)null),
                                        },
                                        Registration = new RegistrationInfoModel
                                        {
                                            GatewayMigrationType = GWMigrationType.MigrateAndInstall,
                                            SourceAgentId = javaGwSettings.AgentID, //For the Registration process single HOST Gw will have the AgentId in the <Agent>.conf file instead of TMMSDB
                                            DeviceRestUrl = javaGwSettings.Url,
                                            AccessCode = javaGwSettings.AccessCode,
                                            Description = javaGwSettings.Description,
                                            SingleCommunication = javaGwSettings.SinglePointOfCommunication ? OnOffType.On : OnOffType.Off,
                                            ConnectionMode = ConnectionType.USBDevice,
                                        },
                                    };
                                }
                                catch (Exception ex)
                                {
                                    // Any failure while reading or validating the Java gateway
                                    // settings ends this start. RestartGatewayOnError(true) is
                                    // called, and migration.json is left as it is.
                                    _logger.LogError("Exception while reading JavaGW migration settings: " + ex);
                                    _gatewayService.RestartGatewayOnError(true);
                                    return;
                                }
                                // Called outside the try, so registration failures go through
                                // SetupGateway's own handling and the outer catch rather than
                                // being reported as settings-read errors.
                                SetupGateway(model, _gatewayService, _setUpManager, _logger);
                            }
                        }
                        else if (_gatewayService.GetGatewayInfo() != null)
                        {
                            // Already registered and no marker file applies: setup is marked
                            // finished first. The resync then runs unless
                            // GWMaintenanceRestart.json exists.
                            _setUpManager.Finished();
                            //Checking whether the GatewayMaintenanceRestart service restarted or not.
                            if (!File.Exists(GetGWMaintenanceRestartJsonFile()))
                            {
                                GatewayRestart(_gatewayService, _logger, false);
                            }
                            else
                            {
                                // The maintenance marker is consumed, so only the one start that
                                // follows it skips the resync.
                                File.Delete(GetGWMaintenanceRestartJsonFile());
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the startup routine ends here. If a gateway is already
                    // registered, setup is still moved to finished; otherwise the setup step is
                    // left where it stopped.
                    _logger.LogError("Exception during Initial Setup" + ex);
                    if (_gatewayService.GetGatewayInfo() != null)
                    {
                        _setUpManager.Finished();
                    }
                }
            });
        }

        private void SetupGateway(ReviewModel review, IGatewayService _gatewayService, ISetupManager _setUpManager,
            ILogger<GatewayServiceActivator> _logger)
        {
            // Registers the gateway described by review and completes the initial configuration.
            // Audit settings and the alert event are set before CreateGateway. If CreateGateway
            // throws, the method writes a failure audit, removes the preconfigured file, requests
            // a restart and returns. Otherwise it cleans up the marker files, starts the stone,
            // stores the EULA, connection mode and proxy, posts the agent configuration, and seeds
            // discovery or a device list sync. Every path that does not throw after registration
            // ends with _setUpManager.Finished().
            var agentInformationManager = IoC.Instance().Get<IAgentInformationManager>();
            var registryClient = IoC.Instance().Get<IRegistryClient>();
            
            var auditLogMgr = IoC.Instance().Get<IAuditLogManager>();

            _logger.LogDebug("Setting audit log setting to 1 week");

            // Audit retention is set to one week, with export before cleanup and no notifications.
            // This happens before registration is attempted, so it applies even when registration
            // fails.
            _gatewayService.SetupAuditLogSettings(new AuditLogSettings
            {
                AuditErrorNotification = false,
                ExportLogBeforeCleanUp = true,
                ReportNotification = false,
                StoragePeriod = LogStoragePeriod.OneWeek
            });

            _logger.LogDebug("Setting Post Alerts triggerd task");
            _gatewayService.InitAlertDetectedEvent();
            
            _logger.LogDebug("Creating the agent registration request");
            // AutoDeviceRegistrationEnabled is forced on and ConnectionMode is End2End whatever
            // the review holds. The other fields are copied from review.Registration.
            CreateGatewayRequest createGatewayRequest = new CreateGatewayRequest
            {
                AccessCode = review.Registration.AccessCode,
                DeviceRestUrl = review.Registration.DeviceRestUrl,
                Description = review.Registration.Description,
                AutoDeviceRegistrationEnabled = true,
                RegistrationMode = review.Registration.RegistrationMode,
                UserName = review.Registration.UserName,
                Password = review.Registration.Password,
                ConnectionMode = ConnectionMode.End2End,
                SourceAgentId = review.Registration.SourceAgentId
            };

            _logger.LogDebug("Service layer call to register agent");

            int internalGatewayId = -1;
            try
            {
                // .Result blocks this background thread. A faulted task surfaces as an
                // AggregateException, so the failure handling below walks the InnerException chain
                // to find the real message.
                internalGatewayId = _gatewayService.CreateGateway(createGatewayRequest, review.Connection).Result;
            }
            catch (Exception e)
            {
                _logger.LogError("Exception during Gateway Registration");

                //Write Registration Failure in Audit Log
                _logger.LogError("Audit log GW registration FAILIURE");
                // The failure audit records the registration mode as its detail text, under the
                // fixed user name used for every audit event in this class.
                auditLogMgr.WriteEvent("admin", AuditEventType.NetGatewayRegistration, AuditOutcome.Failure, review.Registration.RegistrationMode.ToString());
                // The preconfigured file is removed on failure too, so the next start does not
                // retry registration from it.
                if (File.Exists(GetPreConfigurredGWJsonFile()))
                {
                    File.Delete(GetPreConfigurredGWJsonFile());
                }
                //Force Gateway restart if migration needed.
                if (review.Registration.GatewayMigrationType == GWMigrationType.RegistrationWithUnInstall || review.Registration.GatewayMigrationType == GWMigrationType.MigrateOnly)
                {
                    Reasons? failureReason = null;
                    // Traverse yields e, then e.InnerException, and so on down the chain. The
                    // first exception whose Message equals the label key sets
                    // GatewayAlreadyRegistered. Example: an AggregateException wrapping an
                    // exception with that message matches on the second step. If nothing matches,
                    // the reason stays null.
                    foreach (var ex in Traverse(e, x => x.InnerException))
                    {
                        if(ex.Message== "str_lbl-gateway_already_registered")
                        {
                            failureReason = Reasons.GatewayAlreadyRegistered;
                            break;
                        }
                    }
                    _gatewayService.RestartGatewayOnError(false, failureReason);
                }
                else
                {
                    _gatewayService.RestartGatewayOnError(true);
                }
                return;
            }
            _logger.LogDebug("Agent registration-Gateway Internal Id " + internalGatewayId);
            bool isJavaGWUninstalled = false;
            // CreateGateway returning -1 without throwing skips the file cleanup, the Java gateway
            // uninstall and the success audit, but the configuration steps after this block still
            // run.
            if (internalGatewayId != -1)
            {
                if (File.Exists(GetPreConfigurredGWJsonFile()))
                {
                    _logger.LogDebug("Deleting file after successful registration");
                    File.Delete(GetPreConfigurredGWJsonFile());
                }
                // This method is also reached from the preconfigured-file branch, so a migration
                // file lying next to the preconfigured one is processed here as well.
                if (File.Exists(GetMigrationJsonFile()))
                {
                    var migrationDetails = Newtonsoft.Json.JsonConvert.DeserializeObject<GWMigration>(File.ReadAllText(GetMigrationJsonFile()));

                    //In migration,uninstall java gw 
                    isJavaGWUninstalled = IoC.Instance().GetRequiredService<IJavaGwService>().UninstallJavaGw(migrationDetails.JavaGWLocation, OnUninstallJavaGwCompleted);
                    File.Delete(GetMigrationJsonFile());
                }
                _logger.LogDebug("Audit log GW registration SUCCESS");
                //Write Registration Success in Audit Log
                auditLogMgr.WriteEvent("admin", AuditEventType.NetGatewayRegistration, AuditOutcome.Success, review.Registration.RegistrationMode.ToString());
            }
            //If Java GW uninstall is in progress, stone is started once it completes.
            if (!isJavaGWUninstalled)
            {
                // The stone is started here only when no Java gateway uninstall is pending, so it
                // is never started twice for one registration.
                _gatewayService.StartStone(review.Connection, true);
            }
            _logger.LogDebug("Inserting EULA in Agent Properties");
            // The EULA section is stored as JSON under the EulaDetails property key.
            _gatewayService.CreateAgentProperties(AgentProperty.EulaDetails.ToString(),
                Newtonsoft.Json.JsonConvert.SerializeObject(review.Eula));

            // Needs review.ConnectionModeStepModel with AsDordalixDevice set; see
            // SaveConnectionModeSettings.
            SaveConnectionModeSettings(review.ConnectionModeStepModel, _logger);

            _logger.LogDebug("Saving Connection Information");
            var isProxyCreated = _gatewayService.CreateGatewayExternalProxy(review.Connection);
            // The label is only the audit detail text. It stays empty for any connection type
            // other than DirectConnect and ConnectThroughProxy.
            var materialConnectionModel = string.Empty;
            if (review.Connection.Type == DORDALIXConnectionType.DirectConnect)
            {
                materialConnectionModel = "Direct connection";
            }
            else if (review.Connection.Type == DORDALIXConnectionType.ConnectThroughProxy)
            {
                materialConnectionModel = "Proxy connection";
            }

            // proxysetting.json is deleted only when proxy creation succeeds, so a failed attempt
            // leaves it on disk.
            if (isProxyCreated)
            {
                auditLogMgr.WriteEvent("admin", AuditEventType.ExternalConnectionSettings, AuditOutcome.Success, materialConnectionModel);
                if (File.Exists(GetAutoProxyConfigJsonFile()))
                {
                    File.Delete(GetAutoProxyConfigJsonFile());
                }
            }
            else
            {
                auditLogMgr.WriteEvent("admin", AuditEventType.ExternalConnectionSettings, AuditOutcome.Failure, materialConnectionModel);
            }

            // This flag selects the final branch: true fetches the agent data back and applies it.
            // It starts true, so a PreConfigured registration whose
            // ConstructPreConfiguredAgentConfiguration returns null still takes that branch
            // without posting anything.
            var isPreConfigService = true;
            if (review.Registration.RegistrationMode == RegistrationMode.PreConfigured)
            {
                _logger.LogDebug("Construct Agent Configuration based on DORDALIX configuration");
                var agentConfigRequest = agentInformationManager.ConstructPreConfiguredAgentConfiguration(review);
                if (agentConfigRequest != null)
                {
                    _logger.SecureLogDebug($"Registration agent configuration request: {agentConfigRequest:json-hidden}");
                    //Make post call to create agent config item in temp table
                    _logger.LogDebug("Posting Agent Configuration");
                    // The post result replaces the flag. A false result skips the fetch and falls
                    // through to the plain sync branch at the end.
                    isPreConfigService = _gatewayService.PostAgentConfig(agentConfigRequest).Result;
                    _logger.LogDebug("Posting Agent Configuration Status " + isPreConfigService.ToString());
                }
            }
            else
            {
                // Any mode other than PreConfigured posts only the local reserved-task switch,
                // with IsEnabled turned into On or Off, and always takes the plain sync branch.
                var taskRunning = IoC.Instance().GetRequiredService<IReservedTaskService>().GetCurrnetConfiguration().IsEnabled;

                var agentConfigRequest = new AgentConfiguration
                {
                    AgentSetting = new AgentSetting
                    {
                    taskExecution = taskRunning ? OnOffType.On : OnOffType.Off
                    }
                };

                // Waits for the post to complete; its result is not used.
                _gatewayService.PostAgentConfig(agentConfigRequest).Wait();
                isPreConfigService = false;
            }

            if (isPreConfigService)
            {
                _logger.LogDebug("GatewayRegistration: Call to Get Agent API");
                // The fetched response supplies the auto-upgrade settings, the reserved-task
                // switch, the discovery interval and the discovery settings applied below.
                GetAgentResponse agentResponse = _gatewayService.GetAgentDataFromDORDALIX().Result;
                _logger.SecureLogDebug($"Registration agent response: {agentResponse:json-hidden}");
                _logger.LogDebug("Saving Auto upgrade settings in Agent Properties");
                // The auto-upgrade settings are stored as JSON under the
                // GatewayAutoUpdateProperties key.
                _gatewayService.CreateAgentProperties(AgentProperty.GatewayAutoUpdateProperties.ToString(),
                    Newtonsoft.Json.JsonConvert.SerializeObject(agentResponse.AgentDetails.AgentConfiguration.AgentSetting.autoUpgradeSetting));

                // The local reserved-task switch changes only when the response carries a
                // taskExecution value: On enables it and Off disables it. A missing value leaves
                // the local configuration untouched.
                if (agentResponse.AgentDetails.AgentConfiguration.AgentSetting.taskExecution.HasValue)
                {
                    bool isEnabled = agentResponse.AgentDetails.AgentConfiguration.AgentSetting.taskExecution == OnOffType.On;

                    var reservedTaskConfiguration = new ReservedTaskConfiguration
                    {
                        IsEnabled = isEnabled,
                    };

                    IoC.Instance().GetRequiredService<IReservedTaskService>().ApplyConfiguration(reservedTaskConfiguration);
                }
                _logger.LogDebug("Mapping discovery settings from DORDALIX to GW Discovery model");

                // The null-conditional chain makes a missing or non-positive interval skip the
                // update. For example, a null or 0 interval leaves the stored interval unchanged,
                // while 30 is saved.
                if (agentResponse.AgentDetails?.AgentConfiguration?.AgentSetting?.discoveryInterval > 0)
                {
                    IoC.Instance().GetRequiredService<IGatewayDataAccess>().SetDiscoveryInterval(agentResponse.AgentDetails.AgentConfiguration.AgentSetting.discoveryInterval.Value);
                }

                // Discovery settings are taken in this order. First come settings in the agent
                // response. Failing that, in secure mode, the review's own DiscoverySetting is
                // used. Otherwise no discovery task is created, and a health sync and a device
                // list sync run instead.
                if (agentResponse.AgentDetails.AgentConfiguration.DiscoverySetting != null && agentResponse.AgentDetails.AgentConfiguration.DiscoverySetting.Count > 0)
                {
                    var discoveries = MapDORDALIXDiscoveryToGW(
                        agentResponse.AgentDetails.AgentConfiguration.DiscoverySetting.ToList());

                    _logger.LogDebug("Creating discovery task during setup");
                    var discoveryTaskId = _gatewayService.CreateDiscoveryTask(discoveries);
                    _logger.LogDebug($"Discovery task created during the AUTO GW Registration is {discoveryTaskId}");
                }
                else
                {
                    // only for Secure mode, to discover devices after gw registration
                    if (IsSecureMode && review?.Registration?.DiscoverySetting?.Length > 0)
                    {
                        _logger.LogDebug("Creating discovery task in secure mode");
                        var discoveries = MapDORDALIXDiscoveryToGW(review.Registration.DiscoverySetting.ToList());
                        var taskId = _gatewayService.CreateDiscoveryTask(discoveries);
                        _logger.LogDebug($"Created discovery task in secure mode: {{ taskId: {taskId} }}");
                    }
                    else
                    {
                        _logger.LogDebug("No discovery settings found in the Auto GW registration");

                        GeneralSynchronizer gwRegistrationDataSyn = new GeneralSynchronizer();
                        // The health synchronizer gets Frequency 24, the same value used
                        // everywhere this class sets it up.
                        gwRegistrationDataSyn.Sync(new GWHealth() { Frequency = 24 });

                        _gatewayService.DeviceListSync().Wait();
                    }
                }

                // Setup is marked finished only after discovery or sync work has been started.
                _setUpManager.Finished();
            }
            else
            {
                // Reached when the agent configuration post returns false or the mode is not
                // PreConfigured. It sets up the health sync and the device list sync but creates
                // no discovery task.
                GeneralSynchronizer gwRegistrationDataSyn = new GeneralSynchronizer();
                gwRegistrationDataSyn.Sync(new GWHealth() { Frequency = 24 });

                _gatewayService.DeviceListSync().Wait();
                _setUpManager.Finished();
            }
        }
        private void GatewayRestart(IGatewayService _gatewayService, ILogger<GatewayServiceActivator> _logger, bool uninstallJavaGWInProgress)
        {
            // Resynchronises an already registered gateway on startup. It records the restart
            // time, makes sure a health check job exists, and starts the stone unless a Java
            // gateway uninstall will start it. It then fetches the agent data and applies group
            // names, auto-upgrade, reserved-task and discovery settings, device data and
            // registration status, and finally calls ReRegisterGateway. A null agent response
            // stops the method right after the stone start.
            _logger.LogDebug("Updating the Gateway restart time");
            _gatewayService.UpdateGatewayRestartTime();

            _logger.LogDebug("Checking if health check job exists");
            bool isHealthCheckJobExists = _gatewayService.isHealthCheckJobExists();
            _logger.LogDebug("Health check job exists:" + isHealthCheckJobExists);
            // The health sync job is created only when none exists yet, so repeated restarts do
            // not stack health jobs.
            if (!isHealthCheckJobExists)
            {
                GeneralSynchronizer gwRegistrationDataSyn = new GeneralSynchronizer();
                gwRegistrationDataSyn.Sync(new GWHealth() { Frequency = 24 });
            }

            if (!uninstallJavaGWInProgress)
            {
                var connectionModel = _gatewayService.GetGatewayConnectionModel();
                _gatewayService.StartStone(connectionModel, true);
            }

            _logger.LogDebug("GatewayRestart: Call to Get Agent API");
            // .Result blocks, and an exception from this fetch is not caught here. It reaches the
            // catch in AutoRegisterGWDiscoverDevices, which is the only caller.
            GetAgentResponse agentResponse = _gatewayService.GetAgentDataFromDORDALIX().Result;
            if (agentResponse != null)
            {
                _logger.LogDebug("GatewayRestart: Update Gateway Group name");
                // Requires AgentDetails, AgentConfiguration and GroupInformation to be present in
                // a non-null response.
                _gatewayService.UpdateGatewayGroupName(agentResponse.AgentDetails.AgentConfiguration.GroupInformation.GroupName);

                _logger.LogDebug("GatewayRestart: Autoupgrade Settings synchronization");

                // The auto-upgrade, reserved-task, discovery-interval and old-job blocks each have
                // their own try, so a failure in one is logged and the rest of the sequence still
                // runs.
                try
                {
                    _logger.LogDebug("GatewayRestart: Call to GetAutoUpdateSettings()");
                    // The property is created when absent and updated otherwise. The same setting
                    // is then pushed to the auto-update service to reschedule its jobs.
                    if (_gatewayService.GetAutoUpdateSettings() == null)
                    {
                        _logger.LogDebug("GatewayRestart: Call to CreateAgentProperties()-AutoUpdate Settings");
                        _gatewayService.CreateAgentProperties(AgentProperty.GatewayAutoUpdateProperties.ToString(),
                        Newtonsoft.Json.JsonConvert.SerializeObject(agentResponse.AgentDetails.AgentConfiguration.AgentSetting.autoUpgradeSetting));
                    }
                    else
                    {
                        _logger.LogDebug("GatewayRestart: Call to UpdateGWProperties()-AutoUpdate Settings");
                        _gatewayService.UpdateGWProperties(AgentProperty.GatewayAutoUpdateProperties.ToString(),
                        Newtonsoft.Json.JsonConvert.SerializeObject(agentResponse.AgentDetails.AgentConfiguration.AgentSetting.autoUpgradeSetting));
                    }
                    _logger.LogDebug("GatewayRestart: Call to ReScheduleAutoUpdateJobs()");
                    ReScheduleAutoUpdateJobs(agentResponse.AgentDetails.AgentConfiguration.AgentSetting.autoUpgradeSetting);
                }
                catch (Exception ex)
                {
                    _logger.LogError("Exception in GatewayRestart:ReScheduleAutoUpdateJobs:" + ex);
                }



                try
                {
                    //Sync the reserved task configuration between SyreVo and kdm
                    var reservedTaskService = IoC.Instance().GetRequiredService<IReservedTaskService>();

                    // This is a two-way reconciliation. When the remote switch is On, it is
                    // applied locally. When the remote switch is Off but the local configuration
                    // is enabled, the local On is posted back and kept. Example: remote Off and
                    // local On posts IsEnabled true and applies true. Remote Off and local Off
                    // applies false.
                    bool isEnabled = agentResponse.AgentDetails.AgentConfiguration.AgentSetting.taskExecution == OnOffType.On;

                    var reservedTaskConfiguration = new ReservedTaskConfiguration
                    {
                        IsEnabled = isEnabled,
                    };

                    //If configurton in kfsdm is different from syrevo, then post the current configurton of syrevo
                    if (!isEnabled)
                    {
                        var syrevoReservedTaskConfig = reservedTaskService.GetCurrnetConfiguration();
                        if (syrevoReservedTaskConfig.IsEnabled)
                        {
                            reservedTaskConfiguration.IsEnabled = syrevoReservedTaskConfig.IsEnabled;
                            _gatewayService.PostReservedTaskConfig(reservedTaskConfiguration).Wait();
                        }
                    }
                    reservedTaskService.ApplyConfiguration(reservedTaskConfiguration);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Exception in GatewayRestart:Update reserved task configuration");
                }

                _logger.LogDebug("GatewayRestart: Discovery interval synchronization");
                try
                {
                    // discoveryInterval.Value throws when the interval is null. The catch logs it,
                    // and the previous interval stays in effect.
                    IoC.Instance().GetRequiredService<IGatewayDataAccess>().SetDiscoveryInterval(agentResponse.AgentDetails.AgentConfiguration.AgentSetting.discoveryInterval.Value);
                }
                catch (Exception ex)
                {
                    _logger.LogError("Exception in GatewayRestart, reschedule discovery jobs: " + ex);
                }

                // This call is outside any local try, so an exception here or in the calls below
                // ends the restart sequence before ReRegisterGateway.
                _gatewayService.ReSyncLocalAgentInstallerIfDeleted();

                //IF Security mode enabled then DONT REMOVE the discoery settings created from the GWMaintenance.
                if (!IsSecureMode)
                {
                    _logger.LogDebug("GatewayRestart: Call to remove discovery settings");
                    // Outside secure mode, local discovery settings are replaced wholesale. They
                    // are removed first and then rebuilt from the agent response.
                    _gatewayService.RemoveDiscoverySettings();


                    _logger.LogDebug("RemoveDiscoverySettings: Saving DORDALIX discovery settings to DORDALIX");
                    // DiscoverySetting must be non-null here, since ToArray is called on it
                    // directly.
                    _gatewayService.SaveDORDALIXDiscoverySettingsToGW(agentResponse.AgentDetails.AgentConfiguration.DiscoverySetting.ToArray());
                }
                else
                {
                    // In secure mode, existing discovery settings are kept and only their periodic
                    // schedules are rebuilt.
                    _gatewayService.ReschedulePeriodicDiscoveries();
                }

                _logger.LogDebug("GatewayRestart: Call to GetAgentDevices API");
                // The device data sync and the polling interval update run before the null check
                // below. Only the registration status sync and the group name updates are guarded
                // by it.
                List<DeviceListEntry> allDevices =_gatewayService.GetAgentDevices().Result;

                new DeviceDataSynchronizer().Sync(allDevices);
                IoC.Instance().Get<IPollingIntervalUpdator>().UpdateSmartPollingIntervals();

                _logger.LogDebug("GatewayRestart: Call to SyncDeviceRegistrationStatus to sync excluded devices and registration status");
                if (allDevices != null)
                {
                    // Passes every device id from the agent response so local registration and
                    // exclusion state can be matched to it.
                    _gatewayService.SyncDeviceRegistrationStatus(allDevices.Select(x => x.DeviceId).ToList());
                }

                if (allDevices != null && allDevices.Count() > 0)
                {
                    _logger.LogDebug("GatewayRestart: Updating devices group names");
                    // Group returns one entry per distinct group name with the ids of the devices
                    // in it. For example, devices A and B in G1 and C in G2 give two entries, G1
                    // with A and B and G2 with C.
                    var devicesGroupedByGroupNames = Group(allDevices);
                    if (devicesGroupedByGroupNames != null && devicesGroupedByGroupNames.Count > 0)
                    {
                        foreach (var item in devicesGroupedByGroupNames)
                        {
                            _gatewayService.UpdateDevicesGroupName(item);
                        }
                    }
                }
                _logger.LogDebug("GatewayRestart: Call to remove GWMaintenanceRestartSynchronizer");
                try
                {
                    // Removes the old maintenance restart job; a failure is only logged.
                    new GWMaintenanceRestartSynchronizer().RemoveOldJob();
                }
                catch (Exception ex)
                {
                    _logger.LogError("Exception in GatewayRestart:GWMaintenanceRestartSynchronizer:" + ex);
                }
                // Runs last, after local state has been refreshed from the agent response.
                _gatewayService.ReRegisterGateway();
            }

        }

        #region Connection Mode Logic

        private void SaveConnectionModeSettings(ConnectionModeStepModel connModeStepModel, ILogger<GatewayServiceActivator> logger)
        {
            // Copies the connection mode step into the settings service. AsDordalixDevice must
            // have a value, because .Value throws InvalidOperationException on null, while
            // AsManage is passed through and may be null.
            logger.LogDebug($"SaveConnectionModeSettings AsDordalixDevice= {connModeStepModel.AsDordalixDevice.Value}, AsDordalixDevice= {connModeStepModel.AsManage}");
            var service = IoC.Instance().Get<ISettingsService>();
            var conModeSetting = new DeviceConnectionModeSettings
            {
                AsDordalixDevice = connModeStepModel.AsDordalixDevice.Value,
                AsManage = connModeStepModel.AsManage,
            };
            service.SetDeviceConnectionModeSettings(conModeSetting);
        }

        #endregion

        #region Utilities

        private List<DevicesGroupedByGroupName> Group(List<DeviceListEntry> model)
        {
            // Every device needs a non-null DeviceConfiguration.GroupInformation.GroupName,
            // because both ToString and Equals below are called on it. Each distinct name leads to
            // a full pass over the list, so the work grows with devices times groups.
            var groupNames = model.Select(m => m.DeviceConfiguration.GroupInformation.GroupName).Distinct();
            List<DevicesGroupedByGroupName> returnListOfGroupNamesWithDeviceIds = new List<DevicesGroupedByGroupName>();
            foreach (var groupName in groupNames)
            {
                // Order follows the first appearance of each group name in the input, since
                // Distinct keeps that order.
                returnListOfGroupNamesWithDeviceIds.Add(new DevicesGroupedByGroupName
                {
                    groupName = groupName.ToString(),
                    deviceIds = model.Where(x => x.DeviceConfiguration.GroupInformation.GroupName.Equals(groupName.ToString()))
                    .Select(x => x.DeviceId).ToList()
                });
            }
            return returnListOfGroupNamesWithDeviceIds;
        }

        /// <summary>
        /// Object mapping between dordalix and gw discoveries
        /// </summary>
        /// <param name="dordalixDiscovery"></param>
        /// <returns></returns>
        private List<DiscoveryDetails> MapDORDALIXDiscoveryToGW(
            List<SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.DiscoverySetting> dordalixDiscovery)
        {
            // Maps each entry one-to-one, in input order. Exactly one scope (local network,
            // address ranges or single addresses) is filled according to DiscoveryScopeType. Any
            // other scope type leaves all three unset, but the connection parameters are still
            // mapped.
            var gwDiscoveries = new List<DiscoveryDetails>();
            foreach (var discovery in dordalixDiscovery)
            {
                var temp = new DiscoveryDetails();

                if (discovery.DiscoveryScopeType == DiscoveryScopeType.LocalNetwork)
                {
                    temp.ByLocalNetwork = new ByLocalNetwork();

                    // Only On turns a flag on; any other OnOffType value maps to false. IPv4 and
                    // IPv6 are decided independently, so both or neither can be enabled.
                    if (discovery.UseIPV4 == OnOffType.On)
                    {
                        temp.ByLocalNetwork.UseIPv4 = true;
                    }
                    else
                    {
                        temp.ByLocalNetwork.UseIPv4 = false;
                    }

                    if (discovery.UseIPV6 == OnOffType.On)
                    {
                        temp.ByLocalNetwork.UseIPv6 = true;
                    }
                    else
                    {
                        temp.ByLocalNetwork.UseIPv6 = false;
                    }
                }
                else if (discovery.DiscoveryScopeType == DiscoveryScopeType.AdvancedSetup)
                {
                    temp.ByRangesAddresses = new ByRangesAddresses();
                    // Each IP range becomes a DiscoveryRange with its start and end copied across.
                    // IPRange must be non-null for this scope type.
                    temp.ByRangesAddresses.RangesAddresses = discovery.IPRange.Select(x => new DiscoveryRange
                    {
                        EndIp = x.EndIP,
                        StartIp = x.StartIP
                    }).ToArray();
                }
                else if (discovery.DiscoveryScopeType == DiscoveryScopeType.SelectedAdresses)
                {
                    temp.ByAddresses = new ByAddresses();
                    // The address array is assigned directly rather than copied element by
                    // element.
                    temp.ByAddresses.Addresses = discovery.IP;
                }
                temp.Label = discovery.Description;
                temp.DeviceConnectionParams = new OBROVIK.Utility.DomainModel.Device.DeviceConnectionParams();
                // CommunicationSetting must be non-null. Port, SNMP timeout and retries are copied
                // across without conversion.
                temp.DeviceConnectionParams.TcpPort = discovery.CommunicationSetting.PrintPort;
                temp.DeviceConnectionParams.SnmpTimeout = discovery.CommunicationSetting.SNMPTimeout;
                temp.DeviceConnectionParams.SnmpRetries = discovery.CommunicationSetting.SNMPRetries;
                // The SNMP version flags are set only for SNMPv12c or SNMPv3. Any other mode
                // leaves both unassigned on the new DeviceConnectionParams.
                if (discovery.CommunicationSetting.SNMPProtocolModeType == SNMPProtocolModeType.SNMPv12c)
                {
                    temp.DeviceConnectionParams.IsUseSnmpv1v2 = true;
                    temp.DeviceConnectionParams.IsUseSnmpv3 = false;
                }
                else if (discovery.CommunicationSetting.SNMPProtocolModeType == SNMPProtocolModeType.SNMPv3)
                {
                    temp.DeviceConnectionParams.IsUseSnmpv1v2 = false;
                    temp.DeviceConnectionParams.IsUseSnmpv3 = true;
                }
                temp.DeviceConnectionParams.ReadCommunity = discovery.CommunicationSetting.SNMPReadCommunity;
                temp.DeviceConnectionParams.WriteCommunity = discovery.CommunicationSetting.SNMPWriteCommunity;
                temp.DeviceConnectionParams.SnmpV3UserName = discovery.CommunicationSetting.SNMPUsername;
                temp.DeviceConnectionParams.SnmpV3Password = discovery.CommunicationSetting.SNMPPassword;
                temp.DeviceConnectionParams.SnmpV3ContextName = discovery.CommunicationSetting.SNMPContext;
                temp.DeviceConnectionParams.SnmpV3Authentycation = discovery.CommunicationSetting.SNMPAuthentication == OnOffType.On ? true : false;
                // The authentication method is set only for SHA or MD5; any other type leaves it
                // unassigned.
                if (discovery.CommunicationSetting.SNMPAuthenticationType == SNMPAuthenticationType.SHA)
                {
                    temp.DeviceConnectionParams.SnmpV3AuthentycationMethod = AuthProtocol.Sha;
                }
                else if (discovery.CommunicationSetting.SNMPAuthenticationType == SNMPAuthenticationType.MD5)
                {
                    temp.DeviceConnectionParams.SnmpV3AuthentycationMethod = AuthProtocol.Md5;
                }
                temp.DeviceConnectionParams.SnmpV3IsEncryption = discovery.CommunicationSetting.SNMPPrivacy == OnOffType.On ? true : false;
                // The encryption type is set only for AES or DES; any other type leaves it
                // unassigned.
                if (discovery.CommunicationSetting.SNMPPrivacyType == SNMPPrivacyType.AES)
                {
                    temp.DeviceConnectionParams.SnmpV3EncryptionType = PrivProtocol.Aes;
                }
                else if (discovery.CommunicationSetting.SNMPPrivacyType == SNMPPrivacyType.DES)
                {
                    temp.DeviceConnectionParams.SnmpV3EncryptionType = PrivProtocol.Des;
                }
                temp.DeviceConnectionParams.IsUseSSL = discovery.CommunicationSetting.WSUseSSL == OnOffType.On;
                // All three new-password flags are set to true for every mapped discovery.
                temp.DeviceConnectionParams.IsNewPasswordSet = new OBROVIK.Utility.DomainModel.Device.NewPasswordSet
                {
                    IsNewCCRXPasswordSet = true,
                    IsNewLoginPasswordSet = true,
                    IsNewSnmpv3PasswordSet = true
                };
                temp.AutoRegistration = discovery.AutoDeviceRegistration == OnOffType.On ? true : false;
                temp.DiscoverUSBDevice = discovery.DiscoverUSBDevice == OnOffType.On ? true : false;
                // LastRefreshTime is copied only when present; otherwise DiscoveryDetails keeps
                // its own default.
                if (discovery.LastRefreshTime != null)
                {
                    temp.LastRefreshTime = discovery.LastRefreshTime.Value;
                }
                // The remote DiscoveryId is carried over so the mapped entry keeps its link to the
                // source setting.
                temp.DiscoveryId = discovery.DiscoveryId;
                gwDiscoveries.Add(temp);
            }

            return gwDiscoveries;
        }

        private string GetGWMaintenanceRestartJsonFile()
        {
            // All marker and config files live in a conf folder under the process working
            // directory, so these paths depend on the working directory at startup.
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "GWMaintenanceRestart.json");
        }

        private string GetPreConfigurredGWJsonFile()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "preconfiggured_gw.json");
        }

        private string GetMigrationJsonFile()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "migration.json");
        }

        private string GetAutoProxyConfigJsonFile()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "proxysetting.json");
        }

        private string GetUninstallSyreVoJsonFile()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "UninstallSyreVo.json");
        }

        private void ReScheduleAutoUpdateJobs(SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.AutoUpgradeSetting  setting)
        {
            IRegistryClient registryClient = IoC.Instance().Get<IRegistryClient>();
            // Looks up the GatewayAutoUpdate endpoint through the registry, then posts the setting
            // to its schedule URL. Both calls block with .Result, and the response is discarded.
            // Exceptions propagate to the try around the call in GatewayRestart.
            var uri = registryClient.GetService(OBROVIK.Utility.DomainModel.Service.ServiceName.GatewayAutoUpdate).Result.ServiceEndpoint;
            _ = PostHelper.PostRequest(AutoUpdate.GetScheduleAutoUpdateSettingsUrl(uri.ToString()), setting).Result;
        }

        private void OnUninstallJavaGwCompleted()
        {
            // Callback handed to UninstallJavaGw. It starts the stone with the stored connection
            // model, replacing the StartStone call skipped while the uninstall was pending.
            var gatewayService = IoC.Instance().GetRequiredService<IGatewayService>();
            var connectionModel = gatewayService.GetGatewayConnectionModel();
            gatewayService.StartStone(connectionModel, true);
        }

        #endregion
        #region Enhance Log

        private void CreateEnhanceLogJob()
        {
            IClusteredScheduler clusteredScheduler = IoC.Instance().Get<IClusteredScheduler>();

            // Schedules a repetitive EnhanceLogJob on the clustered scheduler only when none of
            // that type exists. It first runs five minutes after activation, repeats every day,
            // and takes no arguments.
            bool isMessageIntegrityJobScheduled = clusteredScheduler.GetClusteredJobs<EnhanceLogJob>(ClusteredSchedulerType.EnhanceLog).Result.Any();
            //Create EnhanceLogJob, if not scheduled
            if (!isMessageIntegrityJobScheduled)
            {
                var schedule = new OBROVIK.Utility.Scheduler.Environment.Models.JobSchedule
                {
                    Type = OBROVIK.Utility.Scheduler.Environment.Models.ScheduleType.Repetitive,
                    JobStartTime = DateTime.UtcNow.AddMinutes(5),
                    RepetitionInterval = TimeSpan.FromDays(1)
                };

                var arguments = new OBROVIK.Utility.Scheduler.Environment.Models.JobArguments { Arguments = new Dictionary<string, object>() };

                clusteredScheduler.ScheduleJob<EnhanceLogJob>(arguments, schedule);
            }
        }

        #endregion

        #region Scheduling Jobs

        private void EnsureExistenceStoneCheckJob()
        {
            var dataAcess = IoC.Instance().Get<ICommonDataAccess>();
            // Unlike the enhance log job, existence is tracked through a system-level job record
            // in the database rather than by asking the scheduler.
            var job = dataAcess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.StoneCheck);
            if (job == null)
            {
                var clusteredScheduler = IoC.Instance().Get<IClusteredScheduler>();
                var schedule = new OBROVIK.Utility.Scheduler.Environment.Models.JobSchedule
                {
                    Type = OBROVIK.Utility.Scheduler.Environment.Models.ScheduleType.Repetitive,
                    JobStartTime = DateTime.UtcNow.AddMinutes(5),
                    RepetitionInterval = TimeSpan.FromMinutes(5),
                };

                var arguments = new OBROVIK.Utility.Scheduler.Environment.Models.JobArguments { Arguments = new Dictionary<string, object>() };

                // The job id returned by ScheduleJob is stored with the record, which is what the
                // existence check finds on the next activation. The job repeats every five
                // minutes, starting five minutes from now.
                var systemQelement = new SystemLevelQuartzJob
                {
                    QuartzJobID = clusteredScheduler.ScheduleJob<StoneCheckJob>(arguments, schedule),
                    QuartzJobType = SystemLevelQuartzJobType.StoneCheck,
                    Timestamp = DateTime.UtcNow
                };

                dataAcess.AddSystemLevelQuartzJob(systemQelement);
            }
        }
        public IEnumerable<T> Traverse<T>(T instance, Func<T, T> next) where T : class
        {
            // Lazily yields instance and then each value returned by next until null. A null
            // instance yields nothing. next must eventually return null, or the sequence never
            // ends.
            var current = instance;
            while (current != null)
            {
                yield return current;
                current = next(current);
            }
        }


        /// <summary>
        /// Schedule job for reserved task configuration sync, 5 minutes from now.
        /// </summary>
        private void TryScheduleReservedSyncJob()
        {
            // Called during activation, after the stone check job and before the startup routine
            // that runs later on ApplicationStarted.
            IoC.Instance().GetRequiredService<IReservedTaskService>().EnsureThatConfigurationApplied(TimeSpan.FromMinutes(5));
        }

        #endregion
    }
}
