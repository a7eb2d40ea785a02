/*
 * Talks to the DORDALIX agent service and the gateway's own services on behalf of the gateway.
 * Each DORDALIX call reads the stored gateway settings, builds a fresh client for the device REST
 * URL, and sends a refresh-token request plus the proxy chosen by GetProxy. Discovery scheduling
 * is handed to the dispatcher service, found through the registry client, over plain HTTP routes.
 * Loading discovery settings runs RemoveDiscoverySettings before
 * SaveDORDALIXDiscoverySettingsToGW, so old schedules are cleared before the dispatcher
 * reschedules. Log packages are built as in-memory zips, tracker tasks go to the task manager, and
 * the remaining methods pass straight through to _gatewayDataAccess.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using OBROVIK.Utility.Common.Compression;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.AuditLog;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.Communication;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.Communication.Proxy;
using SyreVo.Utility.DomainModel.AccessToken.Enum;
using SyreVo.Utility.DomainModel.Auth;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;
using SyreVo.Worker.GatewayLogs.Services.Abstract;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DiscoveryRoutes = SyreVo.Utility.Communication.Routes.Discovery;

namespace SyreVo.Service.Gateway.Service
{
    /// <summary>
    /// DORDALIX agent/device/package calls, discovery settings, log packages and the plain data-access pass-throughs.
    /// </summary>
    public partial class GatewayService : IGatewayService
    {
        private const string DiscoveryServiceRoute = "gw-discovery-service";

        /// <summary>
        /// Nothing is cached: each read runs CheckDORDALIXConnection again and blocks on its
        /// result.
        /// </summary>
        private GatewayConnectionStatus GatewayCenterConnectionStatus => CheckDORDALIXConnection().Result;

        #region DORDALIX client

        /// <summary>
        /// A new client is created for every call and bound to the stored device REST URL. The
        /// callback lets the client persist any access token it refreshes, through
        /// UpdateAccessToken into the data access layer.
        /// </summary>
        private IKFSGWClient CreateDordalixClient(GatewaySettingsInfo gatewaySettingsInfo)
        {
            IKFSGWClient dordalixClient = KFSGWClient.Create(gatewaySettingsInfo.DeviceRestURL);
            dordalixClient.UpdateAccessTokenCallback = this.UpdateAccessToken;
            return dordalixClient;
        }

        /// <summary>
        /// Refresh-token grant built from the agent id and the stored refresh token; user name,
        /// password and access code are passed as null.
        /// </summary>
        private Utility.DomainModel.AccessToken.AccessTokenRequest CreateRefreshTokenRequest(GatewaySettingsInfo gatewaySettingsInfo)
        {
            return CreateAccessTokenRequest(gatewaySettingsInfo.AgentId, CLIENT_REF, TokenGrantType.refresh_token, null, null, null, gatewaySettingsInfo.RefreshToken);
        }

        private void UpdateAccessToken(string accessToken)
        {
            _gatewayDataAccess.UpdateAccessToken(accessToken);
        }

        /// <summary>
        /// Returns null in two cases: no gateway settings are stored, or the client call throws. In
        /// the second case the exception is logged. A caller-supplied proxy takes precedence over
        /// GetProxy().
        /// </summary>
        public async Task<GetAgentResponse> GetAgentDataFromDORDALIX(GWProxy proxy = null)
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            if (gatewaySettingsInfo == null)
            {
                return null;
            }

            try
            {
                return await CreateDordalixClient(gatewaySettingsInfo).GetAgent(gatewaySettingsInfo.AgentId, CreateRefreshTokenRequest(gatewaySettingsInfo), proxy ?? GetProxy());
            }
            catch (Exception e)
            {
                _logger.LogError("GatewayService.GetAgentDataFromDORDALIX():" + e);
                return null;
            }
        }

        /// <summary>
        /// With no settings this returns an empty list rather than null. There is no try/catch, so
        /// client exceptions reach the caller, unlike GetAgentDataFromDORDALIX.
        /// </summary>
        public async Task<List<DeviceListEntry>> GetAgentDevices()
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            if (gatewaySettingsInfo == null)
            {
                return new List<DeviceListEntry>();
            }

            return await CreateDordalixClient(gatewaySettingsInfo).GetAgentDevices(gatewaySettingsInfo.AgentId, CreateRefreshTokenRequest(gatewaySettingsInfo), null, GetProxy());
        }

        /// <summary>
        /// Returns null when no gateway settings are stored; otherwise asks for the package of the
        /// given type, "netgateway_agent" unless told otherwise.
        /// </summary>
        public async Task<GetPackageResponse> GetPackageFromDORDALIX(string packageType = "netgateway_agent")
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            if (gatewaySettingsInfo == null)
            {
                return null;
            }

            return await CreateDordalixClient(gatewaySettingsInfo).GetPackageInfo(CreateRefreshTokenRequest(gatewaySettingsInfo), GetProxy(), packageType);
        }

        /// <summary>
        /// Authenticated download through the DORDALIX client, using the same refresh-token request
        /// and proxy as the other calls; null when no settings are stored.
        /// </summary>
        public async Task<Stream> DownloadFileWithAuth(string url)
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            if (gatewaySettingsInfo == null)
            {
                return null;
            }

            return await CreateDordalixClient(gatewaySettingsInfo).GetPackageStream(url, CreateRefreshTokenRequest(gatewaySettingsInfo), GetProxy());
        }

        /// <summary>
        /// Unauthenticated download through a throwaway HttpClient that uses the same proxy as the
        /// DORDALIX calls. With no proxy, UseProxy is false.
        /// </summary>
        public async Task<Stream> DownloadFile(string url)
        {
            var proxy = GetProxy();
            using (var client = new HttpClient(new HttpClientHandler { Proxy = proxy, UseProxy = proxy != null }))
            {
                // The whole body is buffered into this MemoryStream. Because of that, the stream
                // stays readable after the client and the response are disposed.
                var stream = new MemoryStream();
                using (var response = await client.GetAsync(url))
                {
                    // A non-success status throws HttpRequestException, so a partial or error body
                    // is never returned.
                    response.EnsureSuccessStatusCode();
                    await response.Content.CopyToAsync(stream);
                }
                // Rewound so the caller reads from the first byte instead of the end left by
                // CopyToAsync.
                stream.Seek(0, SeekOrigin.Begin);
                return stream;
            }
        }

        public async Task<GatewayConnectionStatus> GetCurrentGatewayConnectionSatus()
        {
            return await CheckDORDALIXConnection();
        }

        /// <summary>
        /// Every field tolerates missing data. Absent settings or network information leave the
        /// matching fields null, and the IPv4 and IPv6 sections are null when the network has no
        /// such block. The connection status is fetched live, so each call also runs a connection
        /// check.
        /// </summary>
        public async Task<GatewaySystemInformation> GetGatewaySystemInformation()
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            NetworkInterfaceInformation netInfo = await _agentInformationManager.GetNetworkInformation();
            var network = netInfo?.NetworkInformation;

            return new GatewaySystemInformation
            {
                GatewayGeneralDetails = new GatewayGeneralDetails
                {
                    AgentId = gatewaySettingsInfo?.AgentId,
                    DeviceRestUrl = gatewaySettingsInfo?.DeviceRestURL,
                    ConnectionStatus = await GetCurrentGatewayConnectionSatus(),
                    HostName = network?.HostName,
                    MacAddress = netInfo?.MACAddress,
                    Version = GatewayComponetVersions()
                },
                GatewayIPV4 = network?.IPV4 == null ? null : new GatewayIPV4
                {
                    IPV4Address = network.IPV4.IPAddress,
                    SubNetMask = network.IPV4.SubNetMask,
                    DefaultGateway = network.IPV4.DefaultGateway,
                    DomainName = network.IPV4.DomainName,
                    PrimaryDNSServer = network.IPV4.PrimaryDNSServer
                },
                GatewayIPV6 = network?.IPV6 == null ? null : new GatewayIPV6
                {
                    IPV6Address = network.IPV6.StatefulIPAddress ?? network.IPV6.ManualIPAddress,
                    IPV6LinkLocalAddress = network.IPV6.LinkLocalIPAddress
                }
            };
        }

        #endregion

        #region Proxy

        public GWProxy GetProxy()
        {
            ConnectionModel connection = GetGatewayConnectionModel();
            if (connection == null)
            {
                return null;
            }

            if (connection.SinglePointCommunication)
            {
                return GetSinglePointProxy();
            }

            if (connection.Proxy == null || string.IsNullOrEmpty(connection.Proxy.Host))
            {
                return null;
            }

            return new GWProxy(new Uri($"http://{connection.Proxy.Host}:{connection.Proxy.Port}"), connection.Proxy.UserName, connection.Proxy.Password);
        }

        public GWProxy GetSinglePointProxy()
        {
            // The port comes from AppSettings when the options chain yields a value, else
            // StoneService.DEFAULT_PROXY_PORT.
            int port = IoC.Instance().Get<IOptions<AppSettings>>()?.Value?.DORDALIXConnectionPort ?? StoneService.DEFAULT_PROXY_PORT;
            // Loopback proxy with no credentials.
            return new GWProxy(new Uri($"http://127.0.0.1:{port}"), null, null);
        }

        #endregion

        #region Discovery settings

        /// <summary>
        /// An empty list covers both a failed agent fetch (null agent) and an agent without
        /// discovery settings. Each DORDALIX entry is mapped one-to-one into gateway form.
        /// </summary>
        public async Task<List<DiscoveryDetails>> GetDORDALIXDiscoverySettings()
        {
            var agent = await GetAgentDataFromDORDALIX();
            var settings = agent?.AgentDetails?.AgentConfiguration?.DiscoverySetting;
            if (settings == null)
            {
                return new List<DiscoveryDetails>();
            }

            return settings.Select(MapDORDALIXDiscoveryToGW).ToList();
        }

        /// <summary>
        /// Returns false without touching the current schedules when DORDALIX settings cannot be
        /// read.
        /// </summary>
        public async Task<bool> LoadDORDALIXDiscoverySettingsToGW()
        {
            var agent = await GetAgentDataFromDORDALIX();
            var settings = agent?.AgentDetails?.AgentConfiguration?.DiscoverySetting;
            if (settings == null)
            {
                return false;
            }

            // Existing scheduled discoveries are deleted first, so the reschedule that follows
            // starts from an empty set.
            RemoveDiscoverySettings();
            SaveDORDALIXDiscoverySettingsToGW(settings.ToArray());
            return true;
        }

        /// <summary>
        /// The gateway's periodic discoveries are the DORDALIX discovery settings: the discovery service reads them
        /// through "discovery-settings" and schedules them again.
        /// </summary>
        public void SaveDORDALIXDiscoverySettingsToGW(DiscoverySetting[] dordalixDiscoverySettings)
        {
            // A null array is logged as 0 settings. The array is only counted here; the reschedule
            // below does the work.
            _logger.LogDebug($"SaveDORDALIXDiscoverySettingsToGW(): {dordalixDiscoverySettings?.Length ?? 0} settings");
            // Blocks until the reschedule finishes. ReschedulePeriodicDiscoveries catches and logs
            // its own errors, so this wait does not surface them.
            ReschedulePeriodicDiscoveries().Wait();
        }

        /// <summary>
        /// Sends an agent configuration that carries only the mapped discovery settings, and blocks
        /// on PostAgentConfig's result. A null list throws ArgumentNullException from Select.
        /// </summary>
        public bool SaveGWDiscoverySettingsToDORDALIX(List<DiscoveryDetails> discoveryDetails)
        {
            var config = new AgentConfiguration
            {
                DiscoverySetting = discoveryDetails.Select(MapGWDiscoveryToDORDALIX).ToList()
            };
            return PostAgentConfig(config).Result;
        }

        /// <summary>
        /// Looks up the dispatcher in the registry and posts an empty request to its
        /// "reschedule-periodic-discovery" route. Any failure is logged and swallowed, so callers
        /// cannot tell whether the reschedule happened.
        /// </summary>
        public async Task ReschedulePeriodicDiscoveries()
        {
            try
            {
                var discoveryService = await IoC.Instance().Get<IRegistryClient>().GetService(ServiceName.Dispatcher);
                await PostHelper.PostRequest<object>(TaskRoutes.TaskRouteHelper(discoveryService.ServiceEndpoint.ToString(), "reschedule-periodic-discovery"), null, null);
            }
            catch (Exception e)
            {
                _logger.LogError("GatewayService.ReschedulePeriodicDiscoveries():" + e);
            }
        }

        /// <summary>Deletes the scheduled periodic discoveries of the discovery service.</summary>
        public void RemoveDiscoverySettings()
        {
            try
            {
                // Synchronous version of the registry lookup used by
                // ReschedulePeriodicDiscoveries; blocks on the result.
                var discoveryService = IoC.Instance().Get<IRegistryClient>().GetService(ServiceName.Dispatcher).Result;
                string baseUrl = discoveryService.ServiceEndpoint.ToString();
                // Scheduled entries without a DiscoveryId are ignored. If nothing with an id
                // remains, or the list is null, no DELETE request is sent.
                var scheduled = PostHelper.GetRequest<List<DiscoveryDetails>>(TaskRoutes.TaskRouteHelper(baseUrl, "view-scheduled")).Result;
                var jobNames = scheduled?.Where(d => !string.IsNullOrEmpty(d.DiscoveryId)).Select(d => d.DiscoveryId).ToList();
                if (jobNames == null || jobNames.Count == 0)
                {
                    return;
                }

                // Each id becomes a separate escaped jobNames parameter; for example, ids "a b"
                // and "c" give "jobNames=a%20b&jobNames=c".
                string query = string.Join("&", jobNames.Select(n => "jobNames=" + Uri.EscapeDataString(n)));
                using (var client = new HttpClient())
                {
                    // A non-success status throws here, and the catch below logs it instead of
                    // passing it on.
                    client.DeleteAsync(TaskRoutes.TaskRouteHelper(baseUrl, "delete") + "?" + query + "&updateToDordalix=false").Result.EnsureSuccessStatusCode();
                }
            }
            catch (Exception e)
            {
                _logger.LogError("GatewayService.RemoveDiscoverySettings():" + e);
            }
        }

        /// <summary>
        /// Starts a discovery-wizard task for the given details and blocks until the task helper
        /// returns its int result.
        /// </summary>
        public int CreateDiscoveryTask(IEnumerable<DiscoveryDetails> request)
        {
            return IoC.Instance().GetRequiredService<ITaskHelper>()
                .StartDiscoveryTask(request.ToList(), OBROVIK.Utility.DomainModel.Discovery.Enums.DiscoveryType.DiscoveryWizard).Result;
        }

        #endregion

        #region Logs

        public void UpdateAgentLogs()
        {
            IoC.Instance().GetRequiredService<IGatewayLogService>().SaveLogFiles();
        }

        /// <summary>Posts the agent or audit log to DORDALIX in the background; no task-manager task is created (null).</summary>
        public async Task<int?> StartPostingGWlogs(LogType logType, string createdByUserLogin = "admin")
        {
            // Agent log files are saved before posting, so the worker posts the files that
            // SaveLogFiles has just written.
            var worker = IoC.Instance().GetRequiredService<IGatewayLogsWorkerService>();
            if (logType == LogType.AgentLogs)
            {
                UpdateAgentLogs();
            }

            // The synchronous worker call runs on the thread pool. Any logType other than
            // AgentLogs posts audit logs. The returned status is only logged.
            OperationStatusInfo status = await Task.Run(() => logType == LogType.AgentLogs ? worker.PostAgentLogs() : worker.PostAuditLogs());
            _logger.LogDebug($"StartPostingGWlogs({logType}) by {createdByUserLogin}: {status}");
            return null;
        }

        /// <summary>
        /// Builds an outer zip with two entries: the worker's agent-log zip nested as
        /// AgentLogs.zip, and the consolidated task results as TaskResults.csv.
        /// </summary>
        public MemoryStream ConstructAgentLogsZipPackage(CultureInfo culture)
        {
            UpdateAgentLogs();
            var package = IoC.Instance().GetRequiredService<IGatewayLogsWorkerService>().GetAgentLogZipStream(culture);
            var result = new MemoryStream();
            // leaveOpen is true so disposing the archive does not close result. Disposing it is
            // what writes the zip's central directory, which is why the Seek comes after this
            // block.
            using (var zip = new System.IO.Compression.ZipArchive(result, System.IO.Compression.ZipArchiveMode.Create, true))
            {
                using (var entry = zip.CreateEntry("AgentLogs.zip").Open())
                {
                    package.CopyTo(entry);
                }
                using (var entry = zip.CreateEntry("TaskResults.csv").Open())
                using (var csv = ConstructConsolidatedTaskResultCSV(culture))
                {
                    csv.CopyTo(entry);
                }
            }
            result.Seek(0, SeekOrigin.Begin);
            return result;
        }

        public MemoryStream ConstructAuditLogsZipPackage(CultureInfo culture)
        {
            // Only audit entries from the last seven days, counted from the current UTC time, are
            // packaged.
            var auditLogs = _gatewayDataAccess.GetAuditLogs(DateTime.UtcNow.AddDays(-7));
            var result = new MemoryStream();
            using (var writer = new FrameworkZipService().CreateZipWriter(result))
            using (var csv = ConstructAuditLogCSV(auditLogs, culture))
            {
                writer.Add("AuditLog.csv", csv);
            }
            // Rewound after the writer and the CSV stream are disposed, so the caller reads the
            // finished zip from the start.
            result.Seek(0, SeekOrigin.Begin);
            return result;
        }

        #endregion

        #region Data access

        public void SetupAuditLogSettings(AuditLogSettings auditLogSettings)
        {
            _gatewayDataAccess.UpdateAuditLogSettings(auditLogSettings);
        }

        public AutoUpgradeSetting GetAutoUpdateSettings()
        {
            return _gatewayDataAccess.GetAutoupdateSettings();
        }

        public bool IsDBConnected()
        {
            return _gatewayDataAccess.IsDBConnected();
        }

        public bool isHealthCheckJobExists()
        {
            return _gatewayDataAccess.isHealthCheckJobExists();
        }

        public bool isAnyOperationSuccessfull(int taskId)
        {
            return _gatewayDataAccess.isAnyOperationSuccessfull(taskId);
        }

        public bool UpdateGWProperties(string propertyId, string jsonValue)
        {
            return _gatewayDataAccess.UpdateGatewayProperties(propertyId, jsonValue);
        }

        public List<FailedPostOperationTasks> GetFailedPostAlertsTasks()
        {
            return _gatewayDataAccess.GetFailedPostAlertsTasks();
        }

        public PasswordPolicySettings GetPasswordPolicySettings()
        {
            // Returns a default-constructed policy; nothing is read from the data access layer.
            return new PasswordPolicySettings();
        }

        /// <summary>
        /// Filtering happens before paging, and the returned count is the filtered total. The
        /// search is a case-insensitive substring match on taskName, and tasks with a null name are
        /// dropped only when a search value is given.
        /// </summary>
        public Tuple<int, List<DeviceRegistrationTasks>> GetDeviceRegistrationTasks(GetDeviceRegistrationTasksRequest request, CultureInfo culture)
        {
            IEnumerable<DeviceRegistrationTasks> tasks = _gatewayDataAccess.GetDeviceRegistrationTasks() ?? new List<DeviceRegistrationTasks>();
            if (!string.IsNullOrEmpty(request.SearchValue))
            {
                tasks = tasks.Where(t => t.taskName != null && t.taskName.IndexOf(request.SearchValue, StringComparison.OrdinalIgnoreCase) >= 0);
            }

            var list = tasks.ToList();
            // Page numbers start at 1, and 0 or less is treated as page 1. For example, 25 tasks
            // with TasksPerPage 10 and PageNumber 3 skip 20 and take the last 5, giving (25, 5
            // tasks).
            var page = list.Skip(Math.Max(request.PageNumber - 1, 0) * request.TasksPerPage).Take(request.TasksPerPage).ToList();
            return Tuple.Create(list.Count, page);
        }

        /// <summary>Devices registered here that DORDALIX no longer lists become not registered.</summary>
        public void SyncDeviceRegistrationStatus(List<string> registeredDevices)
        {
            SyncDeviceRegistrationStatus(registeredDevices, out _);
        }

        public void SyncDeviceRegistrationStatus(List<string> registeredDevices, out List<string> deletedDevices)
        {
            // The data access layer works out which locally registered devices are missing from
            // the given list; a null result is treated as none. The status update runs only when
            // at least one device is found.
            deletedDevices = _gatewayDataAccess.GetRegisteredToNotRegisteredDevice(registeredDevices) ?? new List<string>();
            if (deletedDevices.Count > 0)
            {
                _gatewayDataAccess.UpdateDeviceRegistrationStatus(deletedDevices, DeviceRegistrationStatus.NOT_REGISTERED);
            }
        }

        /// <summary>
        /// Devices with no group name are skipped. The rest are grouped by exact, case-sensitive
        /// name, giving one update per distinct name. For example, three devices in "A" and one in
        /// "B" make two UpdateDevicesGroupName calls.
        /// </summary>
        public void SyncDeviceGroupName(List<DeviceListEntry> devices)
        {
            foreach (var group in devices.Where(d => d.DeviceConfiguration?.GroupInformation?.GroupName != null)
                                         .GroupBy(d => d.DeviceConfiguration.GroupInformation.GroupName))
            {
                UpdateDevicesGroupName(new DevicesGroupedByGroupName { groupName = group.Key, deviceIds = group.Select(d => d.DeviceId).ToList() });
            }
        }

        #endregion

        #region Tasks

        /// <summary>A property-tracking task: alerts are posted when a device's toner information changes.</summary>
        public void InitAlertDetectedEvent()
        {
            ScheduleTrackerTask("PostAlertsOnAlertDetected", OperationType.PostAlerts);
        }

        /// <summary>A property-tracking task: a newly discovered device gets registered.</summary>
        public void InitDeviceReadyEvent()
        {
            ScheduleTrackerTask("RegisterOnDeviceReady", OperationType.DeviceRegistration);
        }

        /// <summary>
        /// Schedules a persistent, system-wide DeviceTracker task with a global trigger and a
        /// single operation of the given type. Failures are logged and not thrown, so
        /// initialisation continues when the task manager is unreachable.
        /// </summary>
        private void ScheduleTrackerTask(string name, OperationType operationType)
        {
            try
            {
                var request = new ScheduleTaskRequest
                {
                    TaskName = name,
                    Description = name,
                    CreatedBy = "admin",
                    Persistent = true,
                    TaskType = TaskType.DeviceTracker,
                    Schedule = TaskTrigger.Global,
                    Operations = new List<Operation> { new Operation { Type = operationType } },
                    Targets = new List<OperationTarget> { new OperationTarget { TargetType = TargetType.SystemWide } }
                };
                int taskId = IoC.Instance().GetRequiredService<ITaskManagerClient>().ScheduleTask(request).Result;
                _logger.LogDebug($"{name} task scheduled: {taskId}");
            }
            catch (Exception e)
            {
                _logger.LogError($"GatewayService.ScheduleTrackerTask({name}):" + e);
            }
        }

        /// <summary>Schedules the failed post-alert task's definition again as a new task.</summary>
        public int RetryFailedPostAlertTask(FailedPostOperationTasks task)
        {
            // The stored JSON definition is scheduled again unchanged. The new task is created
            // before the old record is deleted, so if scheduling throws, the failed-task record is
            // kept for a later retry.
            var request = JsonConvert.DeserializeObject<ScheduleTaskRequest>(task.jsonDefinition);
            int taskId = IoC.Instance().GetRequiredService<ITaskManagerClient>().ScheduleTask(request).Result;
            _gatewayDataAccess.DeleteTask(task.taskId);
            return taskId;
        }

        /// <summary>Counters and consumables are posted again when the last such post was skipped or failed.</summary>
        public async Task RepostConuterConsumablesIfNeeded()
        {
            // Each type is handled on its own. A type with no skipped tasks is passed over;
            // otherwise its last counter/consumable task is rescheduled, and the retry deletes the
            // old record.
            foreach (var operationType in new[] { OperationType.PostCounters, OperationType.PostConsumables })
            {
                if (!_gatewayDataAccess.IsAnyTasksSkipped(operationType))
                {
                    continue;
                }

                var lastTask = _gatewayDataAccess.GetLastCounterConsumableTask(operationType);
                if (lastTask != null)
                {
                    RetryFailedPostAlertTask(lastTask);
                }
            }
            // All the work above is synchronous; this await only satisfies the async signature.
            await Task.CompletedTask;
        }

        #endregion

        /// <summary>Resets the DORDALIX credentials: authenticates with the new ones and, when accepted, stores the new token.</summary>
        public ResetPasswordResponse ResetPassword(ResetPasswordRequest resetPasswordRequest)
        {
            GatewaySettingsInfo gatewaySettingsInfo = _gatewayDataAccess.GetGatewayInfo();
            // An empty access code selects the password grant using the user name and password;
            // otherwise the client-credentials grant uses the access code.
            var request = CreateAccessTokenRequest(gatewaySettingsInfo.AgentId, CLIENT_REF,
                string.IsNullOrEmpty(resetPasswordRequest.AccessCode) ? TokenGrantType.Password : TokenGrantType.ClientCredentials,
                resetPasswordRequest.UserName, resetPasswordRequest.Password, resetPasswordRequest.AccessCode);
            var response = CreateDordalixClient(gatewaySettingsInfo).Auth(request, GetProxy(), false, true).Result;
            // A null auth response means DORDALIX rejected the credentials, and nothing is changed
            // locally.
            if (response == null)
            {
                return new ResetPasswordResponse { Reason = Reasons.INVALID_REMOTE_CREDENTIALS };
            }

            // The local reset runs only after DORDALIX has accepted the new credentials.
            _gatewayDataAccess.ResetPassword();
            return new ResetPasswordResponse { Reason = Reasons.OK };
        }
    }
}
