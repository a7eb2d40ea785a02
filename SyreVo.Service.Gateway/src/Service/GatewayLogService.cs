/*
 * Writes diagnostic CSV files into a log folder under the service's assembly directory. The files
 * cover registered devices, device counters and toners, gateway settings, offline devices, saved
 * discovery settings, and failed discovery and registration tasks. Each public method gathers its
 * data through the injected data-access, gateway and resource services, builds the comma-separated
 * rows by hand, and overwrites its file with FileMode.Create. SaveLogFiles runs three private
 * builders that return whole CSV strings, each in its own try block; the other public methods
 * stream rows straight to their files. Task-based logs read task definitions and per-device
 * results as JSON through Newtonsoft.Json, and turn status enums into text through the resource
 * manager, falling back to the enum name.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SyreVo.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceList;
using SyreVo.Utility.DomainModel.DeviceList.Enums;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.Resources;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using SyreVo.Utility.Communication.Routes;

namespace SyreVo.Service.Gateway.Service
{
    /// <summary>
    /// Has no state of its own apart from the injected services. Every call recomputes its file
    /// from current data and replaces whatever an earlier call wrote, so calls can repeat in any
    /// order without building up content.
    /// </summary>
    public class GatewayLogService : IGatewayLogService
    {
        /// <summary>
        /// Configuration key read in LogNetGatewayInformation to load the
        /// DeviceConnectionModeSettings shown in the device connection mode line.
        /// </summary>
        const string RegistrationSettingsKey = "gw-registration-settings";
        const string DiscoveryFailureLogName = "deviceDiscoveryFailure.csv";
        const string DiscoverySettingsLogName = "SavedDiscovery.csv";
        const string RegisterFailureLogName = "deviceRegistrationFailure.csv";
        const string DeviceLogName = "devicelog.csv";
        /// <summary>
        /// Relative folder combined with GatewayService.AssemblyDirectory. For example, an assembly
        /// directory of /app/bin gives /app/bin/../log/EnhanceLogs, which the file system resolves
        /// to /app/log/EnhanceLogs, one level above the assembly directory. Every file name
        /// constant above is placed in this folder.
        /// </summary>
        const string LogPath = "../log/EnhanceLogs";

        private readonly IDeviceListDataAccess _deviceListDataAccess;
        private readonly SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess _deviceDataAccess;
        /// <summary>
        /// Second device data-access interface, from another namespace; the fully qualified type
        /// names are what tell it apart from _deviceDataAccess. This one supplies the offline log
        /// and the connection parameters, while _deviceDataAccess supplies counters, toners and
        /// failed task ids.
        /// </summary>
        private readonly OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess _kdmDeviceDataAccess;
        private readonly ISystemConfigurationDataAccess _configurationDataAccess;
        private readonly IGatewayService _service;
        private readonly ITaskDataAccess _taskDataAccess;
        private readonly IResourceManager _resourceManager;

        /// <summary>
        /// Used only for debug and error messages about directory creation and file writing.
        /// Nothing it logs changes what ends up in the CSV files.
        /// </summary>
        private ILogger<GatewayLogService> _logger;

        /// <summary>
        /// Each dependency is checked at construction, so a missing registration fails here with
        /// ArgumentNullException naming the parameter, rather than later with a null reference
        /// inside a log method.
        /// </summary>
        public GatewayLogService(
            ILogger<GatewayLogService> logger,
            IDeviceListDataAccess deviceListDataAccess,
            SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess deviceDataAccess,
            ISystemConfigurationDataAccess configurationDataAccess,
            IGatewayService service,
            OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess kdmDeviceDataAccess,
            ITaskDataAccess taskDataAccess,
            IResourceManager resourceManager
            )
        {
            _deviceListDataAccess = deviceListDataAccess ?? throw new ArgumentNullException(nameof(deviceListDataAccess));
            _deviceDataAccess = deviceDataAccess ?? throw new ArgumentNullException(nameof(deviceDataAccess));
            _configurationDataAccess = configurationDataAccess ?? throw new ArgumentNullException(nameof(configurationDataAccess));
            _service = service ?? throw new ArgumentNullException(nameof(service));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _kdmDeviceDataAccess = kdmDeviceDataAccess ?? throw new ArgumentNullException(nameof(kdmDeviceDataAccess));
            _taskDataAccess = taskDataAccess ?? throw new ArgumentNullException(nameof(taskDataAccess));
            _resourceManager = resourceManager ?? throw new ArgumentNullException(nameof(resourceManager));
        }

        /// <summary>
        /// Refreshes deviceLog.csv, deviceData.csv and gatewayinfo.csv in that order. Each file has
        /// its own try/catch that logs the exception and moves on, so a failure while building or
        /// writing one file, such as a failed lookup in LogDeviceList, still lets the next file be
        /// written. The method itself does not throw for these failures.
        /// </summary>
        public void SaveLogFiles()
        {
            // A failure to create the folder is only logged at debug level. The File.Open calls
            // below then fail, and each block's own catch reports that error.
            try
            {
                if (!Directory.Exists(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath)))
                {
                    Directory.CreateDirectory(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath));
                }
            }
            catch
            {
                _logger.LogDebug("SaveLogFiles fail to create directory");
            }

            try
            {
                // The CSV text is built fully in memory before the file is opened. An exception
                // while building it therefore leaves the previous deviceLog.csv untouched instead
                // of truncating it.
                var devicelog = LogDeviceList();
                // FileMode.Create truncates an existing file, so each run replaces the previous
                // snapshot rather than appending to it.
                using (Stream deviceLogStream = File.Open(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath, DeviceLogName), FileMode.Create))
                {
                    using (StreamWriter deviceLogStreamWriter = new StreamWriter(deviceLogStream))
                    {
                        deviceLogStreamWriter.Write(devicelog);
                        deviceLogStreamWriter.Flush();
                    }
                }

                _logger.LogDebug("SaveLogFiles deviceLog.csv completed");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SaveLogFiles deviceLog.csv failed");
            }

            try
            {
                // LogDeviceData repeats the folder-creation step on its own, so it does not depend
                // on the attempt made at the top of this method having succeeded.
                var deviceData = LogDeviceData();
                using (Stream deviceDataStream = File.Open(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath, "deviceData.csv"), FileMode.Create))
                {
                    using (StreamWriter deviceDataStreamWriter = new StreamWriter(deviceDataStream))
                    {
                        deviceDataStreamWriter.Write(deviceData);
                        deviceDataStreamWriter.Flush();
                    }
                }

                _logger.LogDebug("SaveLogFiles deviceData.csv completed");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SaveLogFiles deviceData.csv failed");
            }

            try
            {
                // Blocks on two asynchronous calls inside the builder: the gateway system
                // information and the auto-upgrade settings. The gateway information file is
                // written only after both have finished or failed.
                var log = LogNetGatewayInformation();
                using (Stream gwInfoStream = File.Open(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath, "gatewayinfo.csv"), FileMode.Create))
                {
                    using (StreamWriter gwInfoDataStreamWriter = new StreamWriter(gwInfoStream))
                    {
                        gwInfoDataStreamWriter.Write(log);
                        gwInfoDataStreamWriter.Flush();
                    }
                }

                _logger.LogDebug("SaveLogFiles gatewayinfo.csv completed");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SaveLogFiles gatewayinfo.csv failed");
            }
        }

        /// <summary>
        /// Writes one row per offline device, oldest offline time first. Unlike the other writers,
        /// it does not create the folder and has no try/catch, so a missing folder or any failure
        /// in the data access reaches the caller as an exception.
        /// </summary>
        public void OfflineDevicesLog()
        {
            // Rows are ordered ascending by OfflineTime, so the device that has been offline
            // longest appears first, directly below the header.
            var devices = _kdmDeviceDataAccess.SelectDeviceOfflineLog()?.OrderBy(r => r.OfflineTime);

            using (Stream offlineDevicesStream = File.Open(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath, "deviceOffline.csv"), FileMode.Create))
            {
                using (StreamWriter offlineDevicesStreamWriter = new StreamWriter(offlineDevicesStream))
                {
                    // Nine columns. The loop below must pass exactly nine values in this same
                    // order for every row.
                    offlineDevicesStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7},{8}", "Time", "Model name", "Serial number", "IP address", "Host name", "Phase", "Duration (min)", "Reason", "Reasons (Details)");

                    foreach (var deviceOfflineLog in devices)
                    {
                        // Only two reasons get their own phase label. Every other reason,
                        // including serial number errors, lost connectivity, NotExist and any
                        // unlisted value, is reported as periodical polling.
                        var phase = deviceOfflineLog.OfflineReason == OfflineReason.PeriodicalDiscovery ?
                            "Periodical discovery" :
                            (deviceOfflineLog.OfflineReason == OfflineReason.RegistrationFailed ? "Registration failed" : "Periodical polling");

                        string reason;
                        string reasonDetails;

                        // Maps each offline reason to a short reason and a details cell. NotExist
                        // and any value without a case share the default "Unknown error" text with
                        // "-" as details.
                        switch (deviceOfflineLog.OfflineReason)
                        {
                            case OfflineReason.PeriodicalDiscovery:
                                reason = "Discovery failed";
                                reasonDetails = "Refer to deviceDiscoveryError-EnhanceLogs.csv";
                                break;
                            case OfflineReason.SerialNumberIcorrect:
                                reason = "The device returned incorrect serial number";
                                reasonDetails = "-";
                                break;
                            case OfflineReason.DeviceConnectivityLost:
                                reason = "Device connection error";
                                // The embedded newlines followed by eight commas start two extra
                                // lines in which the first eight cells are empty. Each further
                                // explanation therefore lands in the ninth column, under "Reasons
                                // (Details)", giving three detail lines for one device.
                                reasonDetails = $"{"Destination IP address is unreachable"}\n" +
                                    $",,,,,,,,{"The target IP address isn't assigned to a network printing device"}\n" +
                                    $",,,,,,,,{"SNMP settings mismatch in CCRX and NetGateway communication settings"}";
                                break;
                            case OfflineReason.RegistrationFailed:
                                reason = "Registration failed";
                                reasonDetails = "Refer to deviceRegistrationFailure-EnhanceLogs.csv";
                                break;
                            case OfflineReason.NotExist:
                            default:
                                reason = "Unknown error";
                                reasonDetails = "-";
                                break;
                        }

                        // The duration is the whole number of minutes from OfflineTime to
                        // DateTime.UtcNow, with the fraction cut off. An OfflineTime 90.7 minutes
                        // ago gives 90. Subtracting from UtcNow and calling ToLocalTime only for
                        // the Time column means OfflineTime is handled as UTC. IP address and host
                        // name go through SecureLoggerExtension.FormatAsSecureString with the csv
                        // format.
                        offlineDevicesStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7},{8}", deviceOfflineLog.OfflineTime.ToLocalTime(), deviceOfflineLog.ModelName, deviceOfflineLog.SerialNumber, SecureLoggerExtension.FormatAsSecureString($"{deviceOfflineLog.IpAddress:csv}"), SecureLoggerExtension.FormatAsSecureString($"{deviceOfflineLog.HostName:csv}"), phase, (int)(DateTime.UtcNow - deviceOfflineLog.OfflineTime).TotalMinutes, reason, reasonDetails);
                    }
                }
            }
        }

        /// <summary>
        /// Builds deviceLog.csv in memory. It starts with a summary table of device counts, then
        /// one 33-column row per device from the device list. Each row is joined with that device's
        /// connection parameters, which are looked up by DeviceId.
        /// </summary>
        private string LogDeviceList()
        {
            // These nine OptionalColumn keys are exactly the ones the row loop reads from
            // device.OptionalValues. Any new optional column printed below has to be added here as
            // well.
            List<OptionalColumn> columns = new List<OptionalColumn>()
            {
                OptionalColumn.AlertsLastPostingResult,
                OptionalColumn.AlertsPostingTime,
                OptionalColumn.ConsumablesLastPostingResult,
                OptionalColumn.ConsumablesPostingTime,
                OptionalColumn.CountersLastPostingResult,
                OptionalColumn.CountersPostingTime,
                OptionalColumn.MacAddress,
                OptionalColumn.SnmpVersionSettings,
                OptionalColumn.SecureProtocol
            };

            // The positional arguments select the first page, sorted by model name, with a "en"
            // language and the optional columns above. The list object also carries the aggregate
            // counts written in the summary rows.
            var deviceList = _deviceListDataAccess.GetDevices(
                1,
                Utility.DomainModel.DeviceList.Enums.SortColumn.ModelName,
                true,
                string.Empty,
                1000000,
                Utility.DomainModel.DeviceList.Enums.DeviceListTypeEnum.ByFilter,
                "en",
                columns,
                0);

            // Connection parameters for all devices are fetched once, before the loop, and indexed
            // by DeviceId for each row. This avoids one query per device.
            var deviceConnectionParams = _kdmDeviceDataAccess.GetAllDevicesConnectionParams();

            StringBuilder stringBuilder = new StringBuilder();

            //header
            stringBuilder.AppendFormat(",Offline registered,Online registered,Not registered,All discovered", Array.Empty<object>());
            stringBuilder.AppendLine();

            // Only this row fills all four count columns. The two rows that follow supply just the
            // offline and online registered counts, leaving the last two cells blank.
            stringBuilder.AppendFormat("All devices,{0},{1},{2},{3}", deviceList.OfflineReqistered, deviceList.OnlineRegistered, deviceList.Unregistered, deviceList.DevicesCount);
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("DORDALIX devices,{0},{1}", deviceList.OfflineRegisteredDordalix, deviceList.OnlineRegisteredDordalix);
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("Not DORDALIX devices,{0},{1}", deviceList.OfflineRegisteredOther, deviceList.OnlineRegisteredOther);
            stringBuilder.AppendLine();

            // Builds the shared format string "{0},{1},...,{32}", with 33 numbered placeholders
            // from Enumerable.Range(0, 33). The header call and each device row both use it, so
            // adding a column means adding a header label, adding a row value, and raising 33
            // together.
            var array = String.Join(",", Enumerable.Range(0, 33).Select(i => "{" + i + "}"));

            // The header row has no line break after it. Each device row below starts with
            // AppendLine, which separates the rows and leaves no trailing newline at the end of
            // the text.
            stringBuilder.AppendFormat(array,
                "Offline",
                "Model name",
                "Vendor name",
                "IP address",
                "Host name",
                "Serial number",
                "Registration status",
                "Error reason",
                "WSD connection",
                "Group name",
                "Registration type",
                "Connection type",
                "Is SP device",
                "MAC address",
                "Last posting result (Counters)",
                "Last posting time (Counters)",
                "Last posting result (Consumables)",
                "Last posting time (Consumables)",
                "Last posting result (Alerts)",
                "Last posting time (Alerts)",
                "SNMP type",
                "Secure protocol (SSL)",
                "TCP/IP port",
                "Authentication type",
                "Username",
                "Communication timeout (seconds)",
                "SNMP connection retries",
                "Read community name",
                "Write community name",
                "SNMPv3 context name",
                "SNMPv3 username",
                "SNMPv3 authentication",
                "SNMPv3 privacy"
                );

            //devices
            foreach (var device in deviceList.Devices)
            {
                //connection
                var connectionDetail = deviceConnectionParams[device.DeviceId];

                stringBuilder.AppendLine();
                // A device that has a registration error is shown with status Error, whatever
                // status it had before. This changes the listed device object itself before its
                // row is written.
                if (device.RegistrationError != null)
                {
                    device.RegistrationStatus = RegistrationStatus.Error;
                }
                // The 33 values below match the header labels one for one and in the same order.
                stringBuilder.AppendFormat(
                    array,
                    device.ConnectionStatus == SyreVo.Utility.DomainModel.Device.Enums.ConnectionStatus.Online ? "YES" : "NO",
                    device.ModelName,
                    device.VendorName,
                    SecureLoggerExtension.FormatAsSecureString($"{device.IpAddress:csv}"),
                    SecureLoggerExtension.FormatAsSecureString($"{device.HostName:csv}"),
                    device.SerialNumber,
                    device.RegistrationStatus,
                    device.RegistrationError,
                    device.WsdConnection.ToString(),
                    device.GroupName,
                    device.RegistrationType,
                    device.ConnectionType,
                    device.IsSinglePoint ? "Yes" : "No",
                    device.OptionalValues[OptionalColumn.MacAddress],
                    (device.OptionalValues[OptionalColumn.CountersLastPostingResult] as bool?) == true ? "Successful" : device.OptionalValues[OptionalColumn.CountersLastPostingResult] as bool? == null ? string.Empty : "Failed",
                    (device.OptionalValues[OptionalColumn.CountersPostingTime] as DateTime?)?.ToLocalTime(),
                    (device.OptionalValues[OptionalColumn.ConsumablesLastPostingResult] as bool?) == true ? "Successful" : device.OptionalValues[OptionalColumn.ConsumablesLastPostingResult] as bool? == null ? string.Empty : "Failed",
                    (device.OptionalValues[OptionalColumn.ConsumablesPostingTime] as DateTime?)?.ToLocalTime(),
                    (device.OptionalValues[OptionalColumn.AlertsLastPostingResult] as bool?) == true ? "Successful" : device.OptionalValues[OptionalColumn.AlertsLastPostingResult] as bool? == null ? string.Empty : "Failed",
                    (device.OptionalValues[OptionalColumn.AlertsPostingTime] as DateTime?)?.ToLocalTime(),
                    ((SnmpVersionSettings)device.OptionalValues[OptionalColumn.SnmpVersionSettings]).UseSnmpV12 ? "SNMPv1/v2" : "SNMPv3",
                    (device.OptionalValues[OptionalColumn.SecureProtocol] as bool?) == true ? "ON" : "OFF",
                    connectionDetail.TcpPort,
                    connectionDetail.AuthenticationType,
                    SecureLoggerExtension.FormatAsSecureString($"{connectionDetail.LoginUserName:csv}"),
                    connectionDetail.SnmpTimeout,
                    connectionDetail.SnmpRetries,
                    string.IsNullOrWhiteSpace(connectionDetail.ReadCommunity) ? "" : "******",
                    string.IsNullOrWhiteSpace(connectionDetail.WriteCommunity) ? "" : "******",
                    connectionDetail.SnmpV3ContextName,
                    SecureLoggerExtension.FormatAsSecureString($"{connectionDetail.SnmpV3UserName:csv}"),
                    connectionDetail.SnmpV3Authentycation ? connectionDetail.SnmpV3AuthentycationMethod.ToString() : null,
                    connectionDetail.SnmpV3IsEncryption ? connectionDetail.SnmpV3EncryptionType.ToString() : null
                    );
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds gatewayinfo.csv as label and value pairs, each formatted as "{0}, {1}". It covers
        /// general details, IPv4, IPv6, proxy and single-point settings, the device connection mode
        /// and, when it can be fetched, the automatic upgrade section.
        /// </summary>
        private string LogNetGatewayInformation()
        {
            // Waits synchronously on the asynchronous gateway call. Any exception it raises
            // surfaces here, wrapped in an AggregateException, and is caught in SaveLogFiles.
            var gatewayinfo = _service.GetGatewaySystemInformation().Result;

            StringBuilder stringBuilder = new StringBuilder();

            // The section titles are written as one-cell lines, and the rows under each title
            // follow without a blank line between them.
            stringBuilder.AppendLine("NetGateway information");

            stringBuilder.AppendLine("General");
            stringBuilder.AppendFormat("{0}, {1}", "Host name", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayGeneralDetails.HostName:csv}"));
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "MAC address", gatewayinfo.GatewayGeneralDetails.MacAddress);
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "Group name", gatewayinfo.GatewayGeneralDetails.GroupName);
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "ID", gatewayinfo.GatewayGeneralDetails.AgentId);
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "URL", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayGeneralDetails.DeviceRestUrl:csv}"));
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "Connection status", gatewayinfo.GatewayGeneralDetails.ConnectionStatus);
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "Registration status", gatewayinfo.GatewayGeneralDetails.RegistrationStatus);
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "Version", gatewayinfo.GatewayGeneralDetails.Version);
            stringBuilder.AppendLine();

            stringBuilder.AppendLine("IPv4");
            stringBuilder.AppendFormat("{0}, {1}", "IPv4 address", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayIPV4.IPV4Address:csv}"));
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "Subnet mask", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayIPV4.SubNetMask:csv}"));
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "Default gateway", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayIPV4.DefaultGateway:csv}"));
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "Domain name", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayIPV4.DomainName:csv}"));
            stringBuilder.AppendLine();

            // The DNS row is closed by the separate AppendLine below, so the file layout is the
            // same as for the other rows.
            stringBuilder.AppendFormat("{0}, {1}", "DNS", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayIPV4.PrimaryDNSServer:csv}"));

            stringBuilder.AppendLine();

            stringBuilder.AppendLine("IPv6");
            stringBuilder.AppendFormat("{0}, {1}", "IPv6 address", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayIPV6.IPV6Address:csv}"));
            stringBuilder.AppendLine();

            stringBuilder.AppendFormat("{0}, {1}", "Pv6 local address", SecureLoggerExtension.FormatAsSecureString($"{gatewayinfo.GatewayIPV6.IPV6LinkLocalAddress:csv}"));

            // The second AppendLine leaves a blank line between the network section and the proxy
            // section.
            stringBuilder.AppendLine();
            stringBuilder.AppendLine();

            var connectionModel = _service.GetGatewayConnectionModel();

            stringBuilder.AppendFormat("{0}, {1}", "Proxy settings", connectionModel.Type);
            stringBuilder.AppendLine();

            // Proxy host, port, user name and password are written only when a proxy object
            // exists. Otherwise only the proxy type line appears before the single-point setting.
            if (connectionModel.Proxy != null)
            {
                stringBuilder.AppendFormat("{0}, {1}", "Host name", SecureLoggerExtension.FormatAsSecureString($"{connectionModel.Proxy.Host:csv}"));
                stringBuilder.AppendLine();

                stringBuilder.AppendFormat("{0}, {1}", "Port", SecureLoggerExtension.FormatAsSecureString($"{connectionModel.Proxy.Port:csv}"));
                stringBuilder.AppendLine();

                stringBuilder.AppendFormat("{0}, {1}", "User name", SecureLoggerExtension.FormatAsSecureString($"{connectionModel.Proxy.UserName:csv}"));
                stringBuilder.AppendLine();

                // The proxy password itself is never written. A non-blank password prints six
                // asterisks, and a blank one prints an empty cell.
                stringBuilder.AppendFormat("{0}, {1}", "Password", string.IsNullOrWhiteSpace(connectionModel.Proxy.Password) ? "" : "******");
                stringBuilder.AppendLine();
            }

            stringBuilder.AppendFormat("{0}, {1}", "Use Gateway as a single point of communication", connectionModel.SinglePointCommunication);
            stringBuilder.AppendLine();

            stringBuilder.AppendLine();

            // The connection mode settings are read from the stored configuration under
            // RegistrationSettingsKey.
            var connectionSetings = _configurationDataAccess.GetValue<DeviceConnectionModeSettings>(RegistrationSettingsKey);

            stringBuilder.AppendFormat("{0}, {1}", "DORDALIX device connection mode", connectionSetings.AsDordalixDevice ? "Register DORDALIX devices as DORDALIX devices" : "Register DORDALIX devices as legacy devices");

            if (connectionSetings.AsDordalixDevice)
            {
                // A null AsManage is treated as true and reported as Manage. The mode text is
                // added to the end of the same line, followed by its own line break. When
                // AsDordalixDevice is false, that line is left without a line break.
                stringBuilder.AppendFormat(", {0}\n", connectionSetings.AsManage ?? true ? "Manage - remote maintenance and data collection" : "Monitor - data collection only");
            }

            // Blocks on the asynchronous lookup. A null result covers every failure of that call,
            // and the file then ends at the connection mode line with no upgrade section.
            var settings = GetAutoUpdateSettings().Result;
            if (settings == null)
            {
                return stringBuilder.ToString();
            }

            // These two line breaks end the connection mode line if it is still open and add one
            // blank line before the upgrade section.
            stringBuilder.AppendLine();
            stringBuilder.AppendLine();

            stringBuilder.AppendLine("Automatic upgrade settings");
            stringBuilder.AppendFormat("Enable automatic software upgrade, {0}", settings.AutoUpgrade);

            // The schedule line appears only when automatic upgrade is On. A Constant time setting
            // prints CheckTime, and any other setting prints the daily text.
            if (settings.AutoUpgrade == Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.OnOffType.On)
            {
                stringBuilder.AppendLine();
                if (settings.TimeSettingType == Utility.DomainModel.Gateway.TMMSHttpInterface.Enum.UpgradeTimeSettingType.Constant)
                {
                    stringBuilder.AppendFormat("Specified time, {0}", settings.CheckTime);
                }
                else
                {
                    stringBuilder.Append("Daily (at the time NetGateway was registered)");
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds deviceData.csv from all counters and all toners, using reflection over the public
        /// properties of DeviceCountersGateway and TonersGateway. The header and each row iterate
        /// the same property arrays, so the columns stay aligned in whatever order GetProperties
        /// returns them.
        /// </summary>
        private string LogDeviceData()
        {
            // Makes sure the folder exists, the same way the public writers do. A failure is
            // logged at debug level and writing continues.
            try
            {
                if (!Directory.Exists(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath)))
                {
                    Directory.CreateDirectory(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath));
                }
            }
            catch
            {
                _logger.LogDebug("LogDeviceData fail to create directory");
            }

            // Both collections are read as key-indexed sets. Rows are produced only for keys
            // present in both.
            var counters = _deviceDataAccess.GetAllCounters();
            var toners = _deviceDataAccess.GetAllToners();
            var counterProps = typeof(DeviceCountersGateway).GetProperties();
            var tonerProps = typeof(TonersGateway).GetProperties();

            var stringBuilder = new StringBuilder();

            //header
            stringBuilder.Append("id, ");
            foreach (var item in counterProps)
            {
                stringBuilder.AppendFormat("{0}, ", item.Name);
            }
            foreach (var item in tonerProps)
            {
                stringBuilder.AppendFormat("{0}, ", item.Name);
            }

            //body
            foreach (var key in counters.Keys) {

                if (!toners.ContainsKey(key))
                {
                    continue;
                }
                stringBuilder.AppendLine();
                stringBuilder.AppendFormat("{0}, ", key);
                foreach (var item in counterProps)
                {
                    // Each property value is read by reflection and formatted with AppendFormat. A
                    // null value prints an empty cell.
                    stringBuilder.AppendFormat("{0}, ", item.GetValue(counters[key]));
                }
                foreach (var item in tonerProps)
                {
                    stringBuilder.AppendFormat("{0}, ", item.GetValue(toners[key]));
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Finds the endpoint of the ServiceName.EventBase service through the registry client
        /// resolved from IoC, then requests the auto-update settings URL built from that endpoint.
        /// The response text is deserialized into AutoUpgradeSetting. Any exception in resolving,
        /// looking up, requesting or parsing is swallowed and returns null, which
        /// LogNetGatewayInformation reads as "omit the upgrade section".
        /// </summary>
        private async Task<AutoUpgradeSetting> GetAutoUpdateSettings()
        {
            try
            {
                var service = await IoC.Instance()
                    .Get<IRegistryClient>()
                    .GetService(ServiceName.EventBase);

                return await PostHelper.GetRequest(
                    AutoUpdate.GetAutoUpdateSettingsUrl(service.ServiceEndpoint.ToString()),
                    (x) => { return JsonConvert.DeserializeObject<AutoUpgradeSetting>(x); });
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Rewrites SavedDiscovery.csv with one numbered block per non-null discovery detail. Each
        /// block lists its name, last discovery time, each configured discovery method with its
        /// targets, and the USB option. All writing is inside one try/catch, so errors are logged
        /// and not thrown.
        /// </summary>
        public void LogDiscoverySettings(IEnumerable<Utility.DomainModel.Discovery.DiscoveryDetails> jobDetails)
        {
            try
            {
                if (!Directory.Exists(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath)))
                {
                    Directory.CreateDirectory(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath));
                }
            }
            catch
            {
                _logger.LogDebug("LogDiscoverySettings fail to create directory");
            }

            try
            {
                using (Stream discoverySettingsStream = File.Open(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath, DiscoverySettingsLogName), FileMode.Create))
                {
                    using (StreamWriter discoverySettingsStreamWriter = new StreamWriter(discoverySettingsStream))
                    {
                        // The counter goes up only for non-null details, so the numbering has no
                        // gaps. A list [A, null, B] is numbered 1 and 2.
                        int i = 0;
                        discoverySettingsStreamWriter.WriteLine("Saved discovery settings");
                        foreach (var detail in jobDetails)
                        {
                            if (detail == null)
                            {
                                continue;
                            }
                            i++;

                            discoverySettingsStreamWriter.WriteLine("{0},{1},,,{2}", i, "Name:", detail.Label);
                            // LastRefreshTime is read as seconds after 1970-01-01, and ToLocalTime
                            // treats that date as UTC. For example, 86400 gives 1970-01-02 00:00
                            // UTC shown in local time.
                            discoverySettingsStreamWriter.WriteLine(",{0},,,{1}", "Last discovery:", new DateTime(1970,1,1).AddSeconds(detail.LastRefreshTime).ToLocalTime());

                            // The three method checks are independent, so a detail with more than
                            // one method set writes more than one "Discovery Settings" section.
                            if (detail.ByLocalNetwork != null)
                            {
                                discoverySettingsStreamWriter.WriteLine(",Discovery Settings,Discovery method,,By local network");
                                discoverySettingsStreamWriter.WriteLine(",,{0},{1},{2}", "Target", "IPv4", detail.ByLocalNetwork.UseIPv4 ? "Yes," : "No");
                                discoverySettingsStreamWriter.WriteLine(",,{0},{1},{2}", "Target", "IPv6", detail.ByLocalNetwork.UseIPv6 ? "Yes," : "No");
                            }

                            if (detail.ByAddresses != null)
                            {
                                discoverySettingsStreamWriter.WriteLine(",Discovery Settings,Discovery method,,By IP address or host name");

                                // Only the first address row carries the "Target" label. Later
                                // rows leave that cell empty, so the targets read as one list in
                                // the spreadsheet.
                                var position = true;
                                foreach (var ip in detail.ByAddresses.Addresses)
                                {
                                    discoverySettingsStreamWriter.WriteLine(",,{0},,{1}", position ? "Target" : "", SecureLoggerExtension.FormatAsSecureString($"{ip:csv}"));
                                    position = false;
                                }
                            }

                            if (detail.ByRangesAddresses != null)
                            {
                                discoverySettingsStreamWriter.WriteLine(",Discovery Settings,Discovery method,,By IP address range");

                                var position = true;
                                // Each range takes one row, with its start and end addresses in
                                // adjacent cells after the label cell.
                                foreach (var range in detail.ByRangesAddresses.RangesAddresses)
                                {
                                    discoverySettingsStreamWriter.WriteLine(",,{0},,{1},{2}", position ? "Target" : "", SecureLoggerExtension.FormatAsSecureString($"{range.StartIp:csv}"), SecureLoggerExtension.FormatAsSecureString($"{range.EndIp:csv}"));
                                    position = false;
                                }
                            }

                            discoverySettingsStreamWriter.WriteLine(",,{0},,{1}", "USB devices", detail.DiscoverUSBDevice ? "Yes" : "No");
                            // A blank line separates this detail block from the next one.
                            discoverySettingsStreamWriter.WriteLine();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LogDiscoverySettings fail to write log");
            }
        }

        /// <summary>
        /// Rewrites deviceDiscoveryFailure.csv for the latest unsuccessful discovery tasks. Each
        /// task's saved definition gives the discovery settings, and its per-device results give
        /// the failed rows. Folder creation is guarded, but the rest has no try/catch, so
        /// data-access or JSON errors reach the caller.
        /// </summary>
        public void DeviceDiscoveryErrorsLog()
        {
            try
            {
                if (!Directory.Exists(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath)))
                {
                    Directory.CreateDirectory(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath));
                }
            }
            catch
            {
                _logger.LogDebug("DeviceDiscoveryErrorsLog fail to create directory");
            }
            // The task ids come from the device data access, filtered to the DeviceDiscovery
            // operation type. The order of the ids sets the order of the task blocks in the file.
            var operationIdsToLog = _deviceDataAccess.GetLatestUnsuccessfullyTasksIds(OperationType.DeviceDiscovery);

            using (Stream discoveryFailureStream = File.Open(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath, DiscoveryFailureLogName), FileMode.Create))
            {
                using (StreamWriter discoveryFailureStreamWriter = new StreamWriter(discoveryFailureStream))
                {
                    foreach (int taskId in operationIdsToLog)
                    {
                        string schedule = _taskDataAccess.GetJsonDefinition(taskId);
                        var taskInfo = _taskDataAccess.GetTaskByTaskId(taskId);
                        // A task with no JSON definition, or whose first operation has no
                        // Parameters, is skipped entirely. Nothing is written for it, not even its
                        // header.
                        var scheduleTask = !string.IsNullOrEmpty(schedule) ? JsonConvert.DeserializeObject<ScheduleTaskRequest>(schedule) : null;
                        var taskDetails = scheduleTask?.Operations?.FirstOrDefault()?.Parameters;
                        if (string.IsNullOrEmpty(taskDetails))
                        {
                            continue;
                        }
                        // The first operation's Parameters string is parsed again, this time as a
                        // DiscoveryTaskRequest. Its DiscoveryDetailsToTargets pairs each discovery
                        // setting with the addresses found for it.
                        var discoveryDetails = JsonConvert.DeserializeObject<Utility.DomainModel.Discovery.DiscoveryTaskRequest>(scheduleTask.Operations.First().Parameters);
                        
                        discoveryFailureStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5}", "Task name", "Task result", "Description", "Created by", "Start time", "End time");
                        // StatusId is read with .Value and cast to the task Status enum. The
                        // localized result text comes from LocalizeTaskResult, which falls back to
                        // the enum name.
                        OBROVIK.Utility.DomainModel.TaskManager.Enum.Status taskStatus = (OBROVIK.Utility.DomainModel.TaskManager.Enum.Status)taskInfo.StatusId.Value;
                        // Start and finish times are converted with
                        // DateTimeUtil.MilliSecToDateTime and shown in local time. A missing time
                        // prints an empty cell.
                        discoveryFailureStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5}", taskInfo.TaskName, LocalizeTaskResult(taskStatus, System.Globalization.CultureInfo.CurrentCulture),
                            taskInfo.TaskDescription, SecureLoggerExtension.FormatAsSecureString($"{taskInfo.CreatedBy:csv}"), taskInfo.StartTime.HasValue == true ? DateTimeUtil.MilliSecToDateTime(taskInfo.StartTime.Value).ToLocalTime().ToString() : "", taskInfo.FinishTime.HasValue == true ? DateTimeUtil.MilliSecToDateTime(taskInfo.FinishTime.Value).ToLocalTime().ToString() : "");

                        // One block per discovery setting. The method lines, the connection
                        // parameters and the device column header are repeated for each target
                        // entry. The failed-device rows for the task follow after all of these
                        // blocks.
                        foreach (var detail in discoveryDetails.DiscoveryDetailsToTargets)
                        {
                            if (detail.Key.ByLocalNetwork != null)
                            {
                                discoveryFailureStreamWriter.WriteLine("{0},{1}", "Discovery method", "By local network");
                                // Local network targets are written inside double quotes, so the
                                // listed protocols stay in one cell together with their trailing
                                // comma. For example, both flags set gives "IPv4,IPv6,". The
                                // addresses below are joined with commas in a quoted cell in the
                                // same way.
                                discoveryFailureStreamWriter.WriteLine("{0},\"{1}\"", "Target", $"{(detail.Key.ByLocalNetwork.UseIPv4 ? "IPv4," : "")}{(detail.Key.ByLocalNetwork.UseIPv6 ? "IPv6," : "")}");
                                discoveryFailureStreamWriter.WriteLine("{0},\"{1}\"", "IP addresses", string.Join(",", detail.Value.Select(ip => SecureLoggerExtension.FormatAsSecureString($"{ip:csv}"))));
                            }
                            if (detail.Key.ByAddresses != null)
                            {
                                discoveryFailureStreamWriter.WriteLine("{0},{1}", "Discovery method", "By IP address or host name");
                                discoveryFailureStreamWriter.WriteLine("{0},\"{1}\"", "IP addresses", string.Join(",", detail.Key.ByAddresses.Addresses.Select(ip => SecureLoggerExtension.FormatAsSecureString($"{ip:csv}"))));
                            }
                            if (detail.Key.ByRangesAddresses != null)
                            {
                                discoveryFailureStreamWriter.WriteLine("{0},{1}", "Discovery method", "By IP address range");
                                discoveryFailureStreamWriter.WriteLine("{0},\"{1}\"", "IP address ranges", string.Join(",", detail.Key.ByRangesAddresses.RangesAddresses.Select(range => SecureLoggerExtension.FormatAsSecureString($"{range.StartIp:csv} - {range.EndIp:csv}"))));
                            }

                            discoveryFailureStreamWriter.WriteLine();
                            discoveryFailureStreamWriter.WriteLine("Connection params for device discovering");
                            // Each parameter value is written as ="value", which makes
                            // spreadsheets show it as literal text instead of converting it, for
                            // example to a number or a date.
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "TCP port:", detail.Key.DeviceConnectionParams.TcpPort);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "IsUseSSL:", detail.Key.DeviceConnectionParams.IsUseSSL);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "AuthenticationType:", detail.Key.DeviceConnectionParams.AuthenticationType);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "UserName:", SecureLoggerExtension.FormatAsSecureString($"{detail.Key.DeviceConnectionParams.LoginUserName:csv}"));
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SNMP Timeout:", detail.Key.DeviceConnectionParams.SnmpTimeout);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SNMP Retries:", detail.Key.DeviceConnectionParams.SnmpRetries);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SNMP protocol versions v1/v2 enabled:", detail.Key.DeviceConnectionParams.IsUseSnmpv1v2);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SNMP protocol version v3 enabled:", detail.Key.DeviceConnectionParams.IsUseSnmpv3);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "ReadCommunity:", detail.Key.DeviceConnectionParams.ReadCommunity);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "WriteCommunity:", detail.Key.DeviceConnectionParams.WriteCommunity);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SnmpV3UserName:", SecureLoggerExtension.FormatAsSecureString($"{detail.Key.DeviceConnectionParams.SnmpV3UserName:csv}"));
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SnmpV3Authentication:", detail.Key.DeviceConnectionParams.SnmpV3Authentycation);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SnmpV3AuthenticationMethod:", detail.Key.DeviceConnectionParams.SnmpV3AuthentycationMethod);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SnmpV3IsEncryption:", detail.Key.DeviceConnectionParams.SnmpV3IsEncryption);
                            discoveryFailureStreamWriter.WriteLine("{0},=\"{1}\"", "SnmpV3EncryptionType:", detail.Key.DeviceConnectionParams.SnmpV3EncryptionType);
                            discoveryFailureStreamWriter.WriteLine();

                            // Nine result columns. The row writer below fills the first seven, and
                            // each engine result entry fills the last two.
                            discoveryFailureStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7},{8}",
                                "Model name", "Serial number", "IP address", "Host name", "Result", "ZENVIVIA Library", "Reason", "Engine", "Engine reason");
                        }

                        var devicesInfoForTaskDownload = _taskDataAccess.GetGatewayDiscoveryInfoForTaskDownload(taskId);

                        // Only per-device results with status Failed are written. Successful or
                        // pending devices are skipped.
                        foreach (var deviceInfo in devicesInfoForTaskDownload)
                        {
                            if (deviceInfo.Status != OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatus.Failed)
                            {
                                continue;
                            }
                            OperationDetailedJSONResult jsonResult = deviceInfo.jsonResult != null ?
                                JsonConvert.DeserializeObject<OperationDetailedJSONResult>(deviceInfo.jsonResult) :
                                null;

                            // The discovery result is nested JSON: the "Result" entry of
                            // AdditionalParams is parsed as a DiscoveryJobResult, and its
                            // "EngineResult" detail is parsed again as a string dictionary. When
                            // any level is missing, the result is null or an empty dictionary.
                            var discoveryJobResult = jsonResult?.AdditionalParams?.ContainsKey("Result") == true ?
                                JsonConvert.DeserializeObject<OBROVIK.Utility.DomainModel.Discovery.DiscoveryJobResult>(jsonResult.AdditionalParams["Result"]) :
                                null;

                            var engineResult = discoveryJobResult?.ResultDetails?.ContainsKey("EngineResult") == true ?
                                JsonConvert.DeserializeObject<Dictionary<string, string>>(discoveryJobResult?.ResultDetails["EngineResult"].ToString()) :
                                new Dictionary<string, string>();

                            if (devicesInfoForTaskDownload.Skip(1).Any() == false && deviceInfo.IPAddress == "127.0.0.1" && deviceInfo.Status == OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatus.Failed)
                            {
                                discoveryFailureStreamWriter.WriteLine(",,N/A,,{0},,{1}", deviceInfo.Status, LocalizeStatusInfo(OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo.UnknownCouldNotDetermine, System.Globalization.CultureInfo.CurrentCulture));
                                continue;
                            }

                            // Writes the first seven cells without ending the line, so the engine
                            // result pairs can continue on the same row. The library column shows
                            // the "ZENVIVIAEngine" result detail when present, and "NA" otherwise.
                            discoveryFailureStreamWriter.Write("{0},{1},{2},{3},{4},{5},{6}",
                                deviceInfo.ModelName, deviceInfo.SerialNumber, SecureLoggerExtension.FormatAsSecureString($"{deviceInfo.IPAddress:csv}"), SecureLoggerExtension.FormatAsSecureString($"{deviceInfo.HostName:csv}"), deviceInfo.Status,
                                discoveryJobResult?.ResultDetails?.ContainsKey("ZENVIVIAEngine") == true ? discoveryJobResult.ResultDetails["ZENVIVIAEngine"] : "NA",
                                LocalizeStatusInfo(deviceInfo.StatusInfo, System.Globalization.CultureInfo.CurrentCulture));
                            var firstLine = true;
                            // The first engine pair goes on the device row. Each later pair starts
                            // a new line with six commas, so both land in the same two columns.
                            // The leading comma of ",{0},{1}" puts the key in column eight
                            // (Engine) and the value in column nine (Engine reason).
                            foreach (var engineResultAttribute in engineResult)
                            {
                                if (!firstLine)
                                {
                                    discoveryFailureStreamWriter.WriteLine();
                                    discoveryFailureStreamWriter.Write(",,,,,,");
                                }
                                discoveryFailureStreamWriter.Write(",{0},{1}", engineResultAttribute.Key, engineResultAttribute.Value);
                                firstLine = false;
                            }

                            // Ends the device row, including when there were no engine pairs. The
                            // extra line after the device loop puts a blank line between task
                            // blocks.
                            discoveryFailureStreamWriter.WriteLine();
                        }

                        discoveryFailureStreamWriter.WriteLine();
                    }

                    // An explicit flush before the writer is disposed.
                    discoveryFailureStreamWriter.Flush();
                }
            }
        }

        /// <summary>
        /// Rewrites deviceRegistrationFailure.csv for the latest unsuccessful registration tasks.
        /// Each task gets a header and one row per failed device, with the first sub-operation's
        /// name and value as two detail cells. Folder creation is guarded, but other errors reach
        /// the caller.
        /// </summary>
        public void DeviceRegistrationErrorsLog()
        {
            try
            {
                if (!Directory.Exists(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath)))
                {
                    Directory.CreateDirectory(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath));
                }
            }
            catch
            {
                _logger.LogDebug("DeviceRegistrationErrorsLog fail to create directory");
            }
            var operationIdsToLog = _deviceDataAccess.GetLatestUnsuccessfullyTasksIds(OperationType.DeviceRegistration);

            using (Stream registrationFailureStream = File.Open(Path.Combine(GatewayService.AssemblyDirectory.ToString(), LogPath, RegisterFailureLogName), FileMode.Create))
            {
                using (StreamWriter registrationFailureStreamWriter = new StreamWriter(registrationFailureStream))
                {
                    foreach (int taskId in operationIdsToLog)
                    {
                        string schedule = _taskDataAccess.GetJsonDefinition(taskId);
                        var taskInfo = _taskDataAccess.GetTaskByTaskId(taskId);
                        var scheduleTask = !string.IsNullOrEmpty(schedule) ? JsonConvert.DeserializeObject<ScheduleTaskRequest>(schedule) : null;
                        // As in the discovery log, a task with no definition or no first-operation
                        // Parameters is skipped with nothing written. Here the parameters are only
                        // checked for presence, not parsed.
                        var taskDetails = scheduleTask?.Operations?.FirstOrDefault()?.Parameters;

                        if (string.IsNullOrEmpty(taskDetails))
                        {
                            continue;
                        }

                        registrationFailureStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5}", "Task name", "Task result", "Description", "Created by", "Start time", "End time");
                        OBROVIK.Utility.DomainModel.TaskManager.Enum.Status taskStatus = (OBROVIK.Utility.DomainModel.TaskManager.Enum.Status)taskInfo.StatusId.Value;
                        registrationFailureStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5}", taskInfo.TaskName, LocalizeTaskResult(taskStatus, System.Globalization.CultureInfo.CurrentCulture),
                            taskInfo.TaskDescription, SecureLoggerExtension.FormatAsSecureString($"{taskInfo.CreatedBy:csv}"), taskInfo.StartTime.HasValue == true ? DateTimeUtil.MilliSecToDateTime(taskInfo.StartTime.Value).ToLocalTime().ToString() : "", taskInfo.FinishTime.HasValue == true ? DateTimeUtil.MilliSecToDateTime(taskInfo.FinishTime.Value).ToLocalTime().ToString() : "");

                        registrationFailureStreamWriter.WriteLine();
                        // Eight columns. Each failed-device row below supplies eight values in
                        // this order.
                        registrationFailureStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7}",
                            "Model name", "Serial number", "IP address", "Host name", "Detail1", "Detail2", "Result", "Reason");


                        // Per-device results come from GetDeviceInfoForTaskDownload, not the
                        // gateway discovery variant used in the discovery log.
                        var devicesInfoForTaskDownload = _taskDataAccess.GetDeviceInfoForTaskDownload(taskId);

                        foreach (var deviceInfo in devicesInfoForTaskDownload)
                        {
                            if (deviceInfo.Status != OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatus.Failed)
                            {
                                continue;
                            }

                            // jsonResult stays null when the device has no result JSON. The
                            // Detail1 and Detail2 cells then print empty through the
                            // null-conditional chain.
                            OperationDetailedJSONResult jsonResult = deviceInfo.jsonResult == null ?
                                null :
                                JsonConvert.DeserializeObject<OperationDetailedJSONResult>(deviceInfo.jsonResult);


                            // Detail1 and Detail2 are the Name and Value of the first
                            // sub-operation only. Any further sub-operations are not written.
                            registrationFailureStreamWriter.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7}",
                                deviceInfo.ModelName, deviceInfo.SerialNumber, SecureLoggerExtension.FormatAsSecureString($"{deviceInfo.IPAddress:csv}"), SecureLoggerExtension.FormatAsSecureString($"{deviceInfo.HostName:csv}"), jsonResult?.SubOperation?.FirstOrDefault()?.Name, jsonResult?.SubOperation?.FirstOrDefault()?.Value,
                                deviceInfo.Status, LocalizeStatusInfo(deviceInfo.StatusInfo, System.Globalization.CultureInfo.CurrentCulture));
                        }

                        registrationFailureStreamWriter.WriteLine();
                    }
                    registrationFailureStreamWriter.Flush();
                }
            }


        }

        /// <summary>
        /// Turns an operation status info value into text. Unknown returns an empty string. Any
        /// other value's enum name is parsed as a StringKey of the same name, and the resource text
        /// for that key is returned in the given culture.
        /// </summary>
        private string LocalizeStatusInfo(OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo operationStatusInfo, System.Globalization.CultureInfo culture)
        {
            if (operationStatusInfo == OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatusInfo.Unknown)
            {
                return string.Empty;
            }

            var stringKeyName = operationStatusInfo.ToString();

            try
            {
                // Enum.Parse matches the name exactly, so a status info value with no StringKey of
                // that name throws here. The catch then returns the raw enum name.
                var key = (StringKey)Enum.Parse(typeof(StringKey), stringKeyName);

                return _resourceManager.GetString(key, culture);
            }
            catch
            {
                return stringKeyName;
            }
        }

        /// <summary>
        /// Same name-based lookup for OperationStatus, but without the Unknown check: every value
        /// is looked up, and the enum name is the fallback when there is no match or the lookup
        /// fails.
        /// </summary>
        private string LocalizeOperationStatus(OBROVIK.Utility.DomainModel.TaskManager.Enum.OperationStatus operationStatusInfo, System.Globalization.CultureInfo culture)
        {
            var stringKeyName = operationStatusInfo.ToString();

            try
            {
                var key = (StringKey)Enum.Parse(typeof(StringKey), stringKeyName);

                return _resourceManager.GetString(key, culture);
            }
            catch
            {
                return stringKeyName;
            }
        }

        /// <summary>
        /// Localizes a task Status by its enum name in the same way, with no special value. The
        /// discovery and registration logs call it for their "Task result" cell.
        /// </summary>
        private string LocalizeTaskResult(OBROVIK.Utility.DomainModel.TaskManager.Enum.Status taskStatus, System.Globalization.CultureInfo culture)
        {
            var stringKeyName = taskStatus.ToString();

            try
            {
                // Any failure, either parsing the name or reading the resource, falls through to
                // the catch and returns the unlocalized name. The task header row is still written
                // in that case.
                var key = (StringKey)Enum.Parse(typeof(StringKey), stringKeyName);

                return _resourceManager.GetString(key, culture);
            }
            catch
            {
                return stringKeyName;
            }
        }

    }
}
