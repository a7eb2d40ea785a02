/*
 * Renders task results and audit logs as localized UTF-8 CSV streams, and provides gateway
 * maintenance operations: port changes, restarts, database reset, proxy creation, and starting and
 * stopping the Stone service. CSV text is built in a StringBuilder with culture-specific headers
 * from IResourceManager. Enum values pass through Localize* helpers, each of which uses the
 * StringKey of the same name or falls back to the raw name. The restart paths wait a fixed delay
 * before calling IRestartService.RestartHosts. DeviceListSync compares the agent's device list
 * with the registered devices and starts a discovery task for the unregistered ones.
 */
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.GWSetup.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Resources;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.GWSetup.Enum;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.Stone;
using Newtonsoft.Json;

namespace SyreVo.Service.Gateway.Service
{
    public partial class GatewayService : IGatewayService
    {
        /// <summary>
        /// Writes one block per task: a task header row and its values, a blank line, then, when
        /// device details exist, a ten-column device header, the device rows and another blank
        /// line. Cells are wrapped in double quotes, and free-text fields have their inner quotes
        /// doubled, so Say "Hi" is written as "Say ""Hi""". The created-by value, IP address, host
        /// name and user-related values pass through SensitiveValuesProtection.
        /// </summary>
        private System.IO.Stream ConstructGatewayTaskResultCSV(List<CombinedTaskResult> combinedTask, CultureInfo culture)
        {
            int count = 0;
            OperationDetailedJSONResult res = null;
            string displayCulture = culture.ToString();
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            StringBuilder sb = new StringBuilder();
            foreach (var taskResult in combinedTask)
            {
                sb.Append(resourceManager.GetString(StringKey.DeviceResultTaskName, culture));
                sb.Append("," + resourceManager.GetString(StringKey.DeviceResultTaskStatus, culture));
                sb.Append("," + resourceManager.GetString(StringKey.Description, culture));
                sb.Append("," + resourceManager.GetString(StringKey.DeviceResultTaskCreateBy, culture));
                sb.Append("," + resourceManager.GetString(StringKey.DeviceResultTaskStartTime, culture));
                sb.Append("," + resourceManager.GetString(StringKey.DeviceResultTaskFinishTime, culture));
                sb.Append("\r\n");
                sb.AppendFormat("\"{0}\",", Convert.ToString(taskResult.taskResult.TaskName)?.Replace("\"", "\"\""));
                // StatusId and StartTime are read through .Value, so each task row must carry
                // both. FinishTime is optional, and an unfinished task gets an empty quoted cell.
                var taskstatus = (Status)taskResult.taskResult.StatusId.Value;
                sb.AppendFormat("\"{0}\",", LocalizeTaskResult(taskstatus, culture));
                sb.AppendFormat("\"{0}\",", taskResult.taskResult.TaskDescription?.Replace("\"", "\"\""));
                sb.AppendFormat("\"{0}\",", SensitiveValuesProtection.GetProtectedValue(taskResult.taskResult.CreatedBy));
                // Times are stored as milliseconds; each is converted to a DateTime, shifted to
                // local time and printed in the date format for the caller's culture.
                sb.AppendFormat("\"{0}\",", (DateTimeUtil.MilliSecToDateTime(taskResult.taskResult.StartTime.Value)).ToLocalTime().ToString(DateTimeUtil.GetDateFormat(displayCulture)));
                if (taskResult.taskResult.FinishTime.HasValue)
                {
                    sb.AppendFormat("\"{0}\"\r\n", (DateTimeUtil.MilliSecToDateTime(taskResult.taskResult.FinishTime.Value)).ToLocalTime().ToString(DateTimeUtil.GetDateFormat(displayCulture)));
                }
                else
                {
                    sb.AppendFormat("\"{0}\"\r\n", string.Empty);
                }
                sb.AppendFormat("\r\n");
                if (taskResult.deviceDetails != null && taskResult.deviceDetails.ToList().Count > 0)
                {
                    sb.Append(resourceManager.GetString(StringKey.ModelName, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.SerialNumber, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.IPAddress, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.Hostname, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.OperationList, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.SubOperation, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.SubOperationName, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.SubOperationValue, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.Result, culture));
                    sb.Append("," + resourceManager.GetString(StringKey.Reason, culture));
                    sb.Append("\r\n");

                    foreach (var row in taskResult.deviceDetails)
                    {
                        // count tracks the operations already written for this device. From the
                        // second operation on, four empty cells stand in for model, serial, IP and
                        // host so the operation lines up under its column. For operations A and B,
                        // A follows the device cells on the first line, and B starts a new line
                        // with four blanks.
                        count = 0;
                        sb.AppendFormat("\"{0}\",", row.ModelName);
                        sb.AppendFormat("\"{0}\",", row.SerialNumber);
                        sb.AppendFormat("\"{0}\",", SensitiveValuesProtection.GetProtectedValue(row.IPAddress));
                        sb.AppendFormat("\"{0}\",", SensitiveValuesProtection.GetProtectedValue(row.HostName));
                        foreach (var deviceInfoResult in row.DeviceOperation)
                        {
                            if (count > 0)
                            {
                                sb.AppendFormat("\"{0}\",", "");
                                sb.AppendFormat("\"{0}\",", "");
                                sb.AppendFormat("\"{0}\",", "");
                                sb.AppendFormat("\"{0}\",", "");
                            }
                            sb.AppendFormat("\"{0}\",", LocalizeOperation(deviceInfoResult.OperationType, culture));
                            // Without a JSON result, the three sub-operation cells stay empty and
                            // the operation-level status and reason fill the last two columns.
                            if (string.IsNullOrEmpty(deviceInfoResult.jsonResult))
                            {
                                sb.AppendFormat("\"{0}\",", "");
                                sb.AppendFormat("\"{0}\",", "");
                                sb.AppendFormat("\"{0}\",", "");
                                sb.AppendFormat("\"{0}\",", LocalizeOperationStatus(deviceInfoResult.Status, culture));
                                sb.AppendFormat("\"{0}\"", LocalizeStatusInfo(deviceInfoResult.StatusInfo, culture));
                                sb.Append("\r\n");
                            }
                            else
                            {
                                try
                                {
                                    // A JSON result that cannot be parsed is written the same way
                                    // as a missing one, and the loop moves on to the next
                                    // operation.
                                    res = JsonConvert.DeserializeObject<OperationDetailedJSONResult>(deviceInfoResult.jsonResult);
                                }
                                catch (Exception)
                                {
                                    sb.AppendFormat("\"{0}\",", "");
                                    sb.AppendFormat("\"{0}\",", "");
                                    sb.AppendFormat("\"{0}\",", "");
                                    sb.AppendFormat("\"{0}\",", LocalizeOperationStatus(deviceInfoResult.Status, culture));
                                    sb.AppendFormat("\"{0}\"", LocalizeStatusInfo(deviceInfoResult.StatusInfo, culture));
                                    sb.Append("\r\n");
                                    continue;
                                }
                                int index = 0;
                                // Each sub-operation gets its own line; after the first, five
                                // empty cells stand in for the four device cells and the operation
                                // cell. An empty or absent sub-operation list falls back to the
                                // operation-level status and reason.
                                if (res != null && res.SubOperation != null && res.SubOperation.Count() > 0)
                                {
                                    foreach (var subOperationRes in res.SubOperation)
                                    {
                                        if (index > 0)
                                        {
                                            sb.AppendFormat("\"{0}\",", "");
                                            sb.AppendFormat("\"{0}\",", "");
                                            sb.AppendFormat("\"{0}\",", "");
                                            sb.AppendFormat("\"{0}\",", "");
                                            sb.AppendFormat("\"{0}\",", "");
                                        }
                                        sb.AppendFormat("\"{0}\",", LocalizeSubOperation(subOperationRes.Type, culture));
                                        sb.AppendFormat("\"{0}\",", subOperationRes.Name?.Replace("\"", "\"\""));
                                        // A value whose sub-operation name contains "user" in any
                                        // letter case, such as "UserName" or "LoginUser", is
                                        // passed through SensitiveValuesProtection before it is
                                        // written.
                                        string value = subOperationRes.Name.IndexOf("user", StringComparison.InvariantCultureIgnoreCase) > -1 ? SensitiveValuesProtection.GetProtectedValue(subOperationRes.Value) : subOperationRes.Value;
                                        sb.AppendFormat("\"{0}\",", value?.Replace("\"", "\"\""));
                                        sb.AppendFormat("\"{0}\",", LocalizeOperationStatus(subOperationRes.Result, culture));
                                        sb.AppendFormat("\"{0}\"", LocalizeStatusInfo(subOperationRes.Reason, culture));
                                        sb.Append("\r\n");
                                        index++;
                                    }
                                }
                                else
                                {
                                    sb.AppendFormat("\"{0}\",", "");
                                    sb.AppendFormat("\"{0}\",", "");
                                    sb.AppendFormat("\"{0}\",", "");
                                    sb.AppendFormat("\"{0}\",", LocalizeOperationStatus(deviceInfoResult.Status, culture));
                                    sb.AppendFormat("\"{0}\"", LocalizeStatusInfo(deviceInfoResult.StatusInfo, culture));
                                    sb.Append("\r\n");
                                }
                            }
                            count++;
                        }
                    }
                    sb.Append("\r\n");
                }
            }
            // The UTF-8 byte order mark is placed before the text so readers that check for it
            // decode localized headers as UTF-8. The returned MemoryStream starts at position 0.
            var arr = Encoding.UTF8.GetBytes(sb.ToString());
            arr = Encoding.UTF8.GetPreamble().Concat(arr).ToArray();
            return new MemoryStream(arr);

        }

        /// <summary>
        /// Writes a five-column audit CSV: a localized header, then one line per entry. Each line
        /// holds the local timestamp in the culture's date format, the localized event type and
        /// outcome, and the quote-escaped user name and description.
        /// </summary>
        private System.IO.Stream ConstructAuditLogCSV(List<GWAuditLogs> auditResults, CultureInfo culture)
        {
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            StringBuilder sb = new StringBuilder();
            string displayCulture = culture.ToString();
            sb.Append(resourceManager.GetString(StringKey.NGWRegistrationTimestamp, culture)); ;
            sb.Append("," + resourceManager.GetString(StringKey.EventType, culture));
            sb.Append("," + resourceManager.GetString(StringKey.Outcome, culture));
            sb.Append("," + resourceManager.GetString(StringKey.UserID, culture));
            sb.Append("," + resourceManager.GetString(StringKey.Description, culture));
            sb.Append("\r\n");
            foreach (var row in auditResults)
            {
                sb.AppendFormat("\"{0}\",", Convert.ToString(row.timeStamp.ToLocalTime().ToString(DateTimeUtil.GetDateFormat(displayCulture))));
                sb.AppendFormat("\"{0}\",", LocalizeEventType(row.eventType, culture));
                sb.AppendFormat("\"{0}\",", LocalizeOutcome(row.outcome, culture));
                sb.AppendFormat("\"{0}\",", row.userName?.Replace("\"", "\"\""));
                sb.AppendFormat("\"{0}\",", row.description?.Replace("\"", "\"\""));
                sb.Append("\r\n");
            }
            var arr = Encoding.UTF8.GetBytes(sb.ToString());
            arr = Encoding.UTF8.GetPreamble().Concat(arr).ToArray();
            return new MemoryStream(arr);
        }

        /// <summary>
        /// Looks up the StringKey whose name equals the event type's name and returns its localized
        /// text. When no such key exists, Enum.Parse throws; that failure, or any failure of the
        /// lookup, returns the raw enum name instead. The helpers below follow the same pattern for
        /// their own enums.
        /// </summary>
        private string LocalizeEventType(EventType eventType, CultureInfo culture)
        {
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            string value = eventType.ToString();
            try
            {
                StringKey enumValue = (StringKey)Enum.Parse(typeof(StringKey), value);
                return resourceManager.GetString(enumValue, culture);
            }
            catch
            {
                return value;
            }
        }

        private string LocalizeOutcome(Outcome outcome, CultureInfo culture)
        {
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            string value = outcome.ToString();
            try
            {
                StringKey enumValue = (StringKey)Enum.Parse(typeof(StringKey), value);
                return resourceManager.GetString(enumValue, culture);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// Resolves this assembly's directory from its CodeBase URI. Unescaping turns sequences
        /// such as "%20" back into spaces before the file name is stripped.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(typeof(GatewayService).GetTypeInfo().Assembly.CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// Maps an operation type to its localized name, falling back to the enum name when no
        /// StringKey matches.
        /// </summary>
        private string LocalizeOperation(OperationType operationType, CultureInfo culture)
        {
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            string value = operationType.ToString();
            try
            {
                StringKey enumValue = (StringKey)Enum.Parse(typeof(StringKey), value);
                return resourceManager.GetString(enumValue, culture);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// A status info of 0 yields an empty cell without any lookup; other values use the same
        /// name-to-StringKey fallback.
        /// </summary>
        private string LocalizeStatusInfo(OperationStatusInfo operationStatusInfo, CultureInfo culture)
        {
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            if (operationStatusInfo == 0)
            {
                return String.Empty;
            }
            string value = operationStatusInfo.ToString();
            try
            {
                StringKey enumValue = (StringKey)Enum.Parse(typeof(StringKey), value);
                return resourceManager.GetString(enumValue, culture);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// Used for the result columns; a status with no matching StringKey is written by its enum
        /// name.
        /// </summary>
        private string LocalizeOperationStatus(OperationStatus operationStatusInfo, CultureInfo culture)
        {
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            string value = operationStatusInfo.ToString();
            try
            {
                StringKey enumValue = (StringKey)Enum.Parse(typeof(StringKey), value);
                return resourceManager.GetString(enumValue, culture);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// Fills the sub-operation column, falling back to the enum name.
        /// </summary>
        private string LocalizeSubOperation(SubOperationType subOperation, CultureInfo culture)
        {
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            string value = subOperation.ToString();
            try
            {
                StringKey enumValue = (StringKey)Enum.Parse(typeof(StringKey), value);
                return resourceManager.GetString(enumValue, culture);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// Fills the task status column of the task header block; a status name with no matching
        /// StringKey is written as is.
        /// </summary>
        private string LocalizeTaskResult(Status taskStatus, CultureInfo culture)
        {
            var resourceManager = IoC.Instance().Get<IResourceManager>();
            string value = taskStatus.ToString();
            try
            {
                StringKey enumValue = (StringKey)Enum.Parse(typeof(StringKey), value);
                return resourceManager.GetString(enumValue, culture);
            }
            catch
            {
                return value;
            }
        }

        public Dictionary<string, RegistrationType> GetSuccessfulRegisteredDevices(int taskId)
        {
            return _gatewayDataAccess.GetSuccessfulRegisteredDevices(taskId);
        }
        /// <summary>
        /// Builds a proxy at "host:port" with local-address bypass off; host H and port 8080 give
        /// "H:8080". When either the user name or the password is empty, the default credentials
        /// are used instead of a NetworkCredential.
        /// </summary>
        public static WebProxy CreateProxy(ProxyInformation settings)
        {
            var proxy = new WebProxy(string.Format("{0}:{1}",
                settings.Host,
                settings.Port), false);

            if (string.IsNullOrEmpty(settings.UserName)
                || string.IsNullOrEmpty(settings.Password))
            {
                proxy.Credentials = CredentialCache.DefaultCredentials;
            }
            else
            {
                proxy.Credentials = new NetworkCredential(settings.UserName, settings.Password);
            }

            return proxy;
        }

        public bool CreateDatabaseDump()
        {
            return _gatewayDataAccess.SaveDbToCSV();
        }

        /// <summary>
        /// Failures are logged and swallowed, so the caller continues even when the restart time is
        /// not stored.
        /// </summary>
        public void UpdateGatewayRestartTime()
        {
            try
            {
                _gatewayDataAccess.UpdateGatewayRestartTime();
            }
            catch (Exception e)
            {
                _logger.LogError("GatewayService.UpdateGatewayRestartTime():" + e);
            }
        }

        /// <summary>
        /// Same log-and-continue handling as the restart-time update.
        /// </summary>
        public void UpdateGatewayGroupName(string groupName)
        {
            try
            {
                _gatewayDataAccess.UpdateGroupName(groupName);
            }
            catch (Exception e)
            {
                _logger.LogError("GatewayService.UpdateGatewayGroupName():" + e);
            }
        }
        /// <summary>
        /// Reads PackageManifest.json from the conf folder beside the parent of
        /// AgentInformationManager's assembly directory and deserializes it. A missing file makes
        /// File.ReadAllText throw to the caller.
        /// </summary>
        private GatewayPackageVersions GatewayComponetVersions()
        {
            return JsonConvert.DeserializeObject<GatewayPackageVersions>(File.ReadAllText(Path.GetFullPath(Path.Combine(Path.GetFullPath(Path.Combine(AgentInformationManager.AssemblyDirectory.ToString(), "..")), "conf")) + "//PackageManifest.json"));
        }

        /// <summary>
        /// Reports the registration error, waits seven seconds, releases pooled Firebird
        /// connections, writes the reset files into the conf folder beside the parent of the
        /// assembly directory, and restarts the hosts. DatabaseConfiguration.json is overwritten
        /// with a local Firebird setup for DOTNETDATAGW with no port or credentials.
        /// TerminateGW.json carries a GWResetDBSettings event with ResetDb set. The calling thread
        /// is blocked for at least the seven-second wait.
        /// </summary>
        public void RestartGatewayOnError(bool uninstallSyreVo = false, Reasons? reason = null)
        {
            IoC.Instance().Get<ISetupManager>().RegistrationError(reason);
            System.Threading.Thread.Sleep(7 * 1000);
            // Pooled connections are cleared before the configuration is rewritten and the hosts
            // restart, so no pooled connection carries over.
            FbConnection.ClearAllPools();
            string configFilePath = AssemblyDirectory.ToString();
            configFilePath = Path.GetFullPath(Path.Combine(configFilePath, ".."));
            configFilePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(configFilePath, "conf"));
            OBROVIK.Utility.DomainModel.SystemConfiguration.DatabaseSettings dbSettings = new OBROVIK.Utility.DomainModel.SystemConfiguration.DatabaseSettings()
            {
                DatabaseType = OBROVIK.Utility.DomainModel.SystemConfiguration.Enums.DatabaseType.Firebird,
                Server = "(local)",
                PortNumber = null,
                UserID = null,
                Password = null,
                DatabaseName = OBROVIK.Utility.DomainModel.SystemConfiguration.Enums.DatabaseName.DOTNETDATAGW
            };
            File.WriteAllText(Path.Combine(configFilePath, "DatabaseConfiguration.json"), JsonConvert.SerializeObject(dbSettings, Formatting.Indented), Encoding.UTF8);
            GWResetEventModel resetObj = new GWResetEventModel();
            resetObj.EventType = ApplicationEventType.GWResetDBSettings;
            resetObj.ResetDb = true;
            File.WriteAllText(Path.Combine(configFilePath, "TerminateGW.json"), JsonConvert.SerializeObject(resetObj, Formatting.Indented), Encoding.UTF8);
            // The uninstall marker receives the same reset object as TerminateGW.json.
            if (uninstallSyreVo)
            {
                File.WriteAllText(Path.Combine(configFilePath, "UninstallSyreVo.json"), JsonConvert.SerializeObject(resetObj, Formatting.Indented), Encoding.UTF8);
            }
            IoC.Instance().Get<OBROVIK.Service.SystemConfiguration.Services.Abstract.IRestartService>().RestartHosts();

        }

        public void UpdateDevicesGroupName(DevicesGroupedByGroupName groupInfo)
        {
            try
            {
                _gatewayDataAccess.UpdateDevicesGroupName(groupInfo);
            }
            catch (Exception e)
            {
                _logger.LogError("GatewayService.UpdateDevicesGroupName():" + e);
            }
        }

        /// <summary>
        /// Completes synchronously with the current value of GatewayCenterConnectionStatus; nothing
        /// is awaited.
        /// </summary>
        public async Task<GatewayConnectionStatus> GetCurrentGatewayConnectionSatusVIAAuth()
        {
            return GatewayCenterConnectionStatus;
        }

        public GatewayPorts GetPorts()
        {
            return _gatewayDataAccess.GetGatewayPorts();
        }

        /// <summary>
        /// Saves the ports, then starts RestartGateway on a background task without waiting for it,
        /// so the result returns before the five-second delay ends. The restart is scheduled
        /// whatever SetGatewayPorts returns. If saving throws, false is returned and no restart is
        /// scheduled.
        /// </summary>
        public bool SetPorts(GatewayPorts ports)
        {
            try
            {
                bool result = _gatewayDataAccess.SetGatewayPorts(ports);
                Task.Run(() => RestartGateway());
                return result;
            }
            catch (Exception e)
            {
                _logger.LogError($"GatewayService.SetPorts(): An error occurred while setting port: {e.Message}");
                return false;
            }
        }

        /// <summary>
        /// Blocks the current thread for five seconds before asking IRestartService to restart the
        /// hosts, which lets a caller such as SetPorts return first.
        /// </summary>
        public void RestartGateway()
        {
            Thread.Sleep(5000);
            IoC.Instance().Get<OBROVIK.Service.SystemConfiguration.Services.Abstract.IRestartService>().RestartHosts();
        }

        /// <summary>
        /// Starts without the restart flag. RestartStone below sets the flag and always uses
        /// stopOnFailedStart true.
        /// </summary>
        public bool StartStone(ConnectionModel connection, bool stopOnFailedStart = true)
        {
            return StartStone(connection, false, stopOnFailedStart);
        }

        public bool RestartStone(ConnectionModel connection)
        {
            return StartStone(connection, true);
        }

        /// <summary>
        /// Only a connection with SinglePointCommunication starts the Stone service; for any other
        /// connection nothing is started and true is returned. The port comes from
        /// AppSettings.DORDALIXConnectionPort, or is null when the settings are null. Proxy host
        /// and port are added only for a Proxy connection. Any exception is logged and reported as
        /// false.
        /// </summary>
        private bool StartStone(ConnectionModel connection, bool restart, bool stopOnFailedStart = true)
        {
            try
            {
                if (connection.SinglePointCommunication)
                {
                    AppSettings appSettings = IoC.Instance().Get<IOptions<AppSettings>>().Value;
                    StoneConfig stone = new StoneConfig()
                    {
                        Restart = restart,
                        Port = appSettings?.DORDALIXConnectionPort
                    };
                    if (connection.Type == DORDALIXConnectionType.Proxy)
                    {
                        stone.ProxyHost = connection.Proxy.Host;
                        stone.ProxyPort = connection.Proxy.Port;
                    }

                    return IoC.Instance().GetRequiredService<IStoneService>().Start(stone, stopOnFailedStart);
                }

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError($"GatewayService.StartStone(): {e}");
                return false;
            }
        }

        public void StopStone()
        {
            IoC.Instance().GetRequiredService<IStoneService>().Stop();
        }

        /// <summary>
        /// Starts discovery for devices that the agent list reports but the local database has not
        /// registered. Device ids are logged only as hashes. Nothing happens when the agent list is
        /// null or empty, or when every device is already registered. Errors are logged and
        /// rethrown.
        /// </summary>
        public async Task DeviceListSync()
        {
            try
            {
                _logger.LogInformation($"DeviceListSync(): started");
                var devices = await GetAgentDevices();
                _logger.LogInformation($"DeviceListSync(): Devices from DORDALIX: {devices?.Count}: {(devices != null ? string.Join(",", devices.Select(d => LogProtector.Hash(d.DeviceId))) : null)}");

                if (devices == null || devices.Count == 0) return;

                var dbDevices = _gatewayDataAccess.GetRegisteredDevices();

                // A device is kept when its DeviceId is absent from the registered list: agent ids
                // A, B, C against registered A and C leave only B.
                var matches = devices.Where(d => !dbDevices.Contains(d.DeviceId)).ToList();
                _logger.LogInformation($"DeviceListSync(): matches: {string.Join(",", matches.Select(d => LogProtector.Hash(d.DeviceId)))}");
                if (matches.Count == 0) return;

                DiscoveryDetails discoverySettings;
                lock (_loadLocker)
                {
                    // The first default discovery configuration is read under _loadLocker.
                    // GroupByDiscoverySettings then combines it with the unregistered devices
                    // before the DORDALIXSync discovery task starts.
                    discoverySettings = IoC.Instance().GetRequiredService<IConfigFilesService>().GetDiscoveryDefaultConfig()[0];
                }
                var settingsPerIPRange = GroupByDiscoverySettings(matches, discoverySettings);

                await IoC.Instance().GetRequiredService<ITaskHelper>().StartDiscoveryTask(settingsPerIPRange, DiscoveryType.DORDALIXSync);
            }
            catch (Exception e)
            {
                _logger.SecureLogError(e, $"DeviceListSync(): Error");
                throw;
            }
        }
    }
}
