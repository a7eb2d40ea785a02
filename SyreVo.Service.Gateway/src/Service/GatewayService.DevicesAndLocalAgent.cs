using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Helpers;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.Communication.Abstract;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DeviceConnectionParams = OBROVIK.Utility.DomainModel.Device.DeviceConnectionParams;
using DeviceModel = OBROVIK.Utility.DomainModel.Device.DeviceModel;
using NetworkInformation = SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.NetworkInformation;
using IPV4 = SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.IPV4;
using OnOffType = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum.OnOffType;
using SNMPProtocolModeType = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum.SNMPProtocolModeType;
using SNMPAuthenticationType = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum.SNMPAuthenticationType;
using SNMPPrivacyType = SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum.SNMPPrivacyType;
using IDeviceWorkerDataAccess = KDM.Worker.Device.Services.IDeviceWorkerService;

namespace SyreVo.Service.Gateway.Service
{
    public partial class GatewayService : IGatewayService
    {
        #region PRIVATE FIELDS
        private static IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;
        #endregion

        private static object _loadLocker = new object();
        private List<DiscoveryDetails> GroupByDiscoverySettings(List<DeviceListEntry> dordalixDevicesForSync,
            DiscoveryDetails defaultSettings)
        {
            var discoveryObjForDORDALIXDevices = dordalixDevicesForSync
                .GroupBy(d => new
                {
                    d.DeviceConfiguration.CommunicationSetting.WSUseSSL,
                    d.DeviceConfiguration.CommunicationSetting.SNMPProtocolModeType,
                    d.DeviceConfiguration.CommunicationSetting.SNMPReadCommunity,
                    d.DeviceConfiguration.CommunicationSetting.SNMPWriteCommunity,
                    d.DeviceConfiguration.CommunicationSetting.SNMPUsername,
                    d.DeviceConfiguration.CommunicationSetting.SNMPPassword,
                    d.DeviceConfiguration.CommunicationSetting.SNMPAuthentication,
                    d.DeviceConfiguration.CommunicationSetting.SNMPAuthenticationType,
                    d.DeviceConfiguration.CommunicationSetting.SNMPPrivacy,
                    d.DeviceConfiguration.CommunicationSetting.SNMPPrivacyType,
                    d.DeviceConfiguration.CommunicationSetting.SNMPContext,
                })
                .Select(group =>
                {
                    var ips = group.SelectMany(d => d.DeviceProperties.NetworkInformation).ToList();
                    var ipsHashSet = new HashSet<string>(ips.Select(net => net.IPV4?.IPAddress));
                    ipsHashSet.UnionWith(ips.Select(net => net.IPV6?.ManualIPAddress));
                    ipsHashSet.RemoveWhere(ip => string.IsNullOrWhiteSpace(ip));

                    var d = defaultSettings.DeviceConnectionParams;
                    var def = new DiscoveryDetails()
                    {
                        ByAddresses = new()
                        {
                            Addresses = ipsHashSet
                        },
                        DiscoverUSBDevice = true // KDM does not sync us if not set anyway. See DeviceList - UsbConnection
                    };
                    def.DeviceConnectionParams = new DeviceConnectionParams
                    {
                        IsUseSSL = group.Key.WSUseSSL is OnOffType.ON,

                        // User passed communication settings
                        IsUseSnmpv1v2 = group.Key.SNMPProtocolModeType is SNMPProtocolModeType.SNMP_V1_V2,
                        IsUseSnmpv3 = group.Key.SNMPProtocolModeType is SNMPProtocolModeType.SNMP_V3,
                        ReadCommunity = group.Key.SNMPReadCommunity,
                        WriteCommunity = group.Key.SNMPWriteCommunity,
                        SnmpV3UserName = group.Key.SNMPUsername,
                        SnmpV3Password = group.Key.SNMPPassword,
                        SnmpV3ContextName = group.Key.SNMPContext,
                        SnmpV3Authentycation = group.Key.SNMPAuthentication is OnOffType.ON,
                        SnmpV3AuthentycationMethod = group.Key.SNMPAuthenticationType is SNMPAuthenticationType.MD5 ? AuthProtocol.MD5 : AuthProtocol.SHA,
                        SnmpV3IsEncryption = group.Key.SNMPPrivacy is OnOffType.ON,
                        SnmpV3EncryptionType = group.Key.SNMPPrivacyType is SNMPPrivacyType.DES ? PrivProtocol.DES : PrivProtocol.AES,

                        // Always empty because communication settings do not have this information
                        //Empty because unencrypted passwords never come from agent
                        CommandCenterPassword = "",
                        LoginPassword = "",

                        //(from currently available discovery settings)
                        LoginUserName = d.LoginUserName,
                        SnmpRetries = d.SnmpRetries,
                        SnmpTimeout = d.SnmpTimeout,
                        TcpPort = d.TcpPort,
                        IsLocalDeviceAgent = d.IsLocalDeviceAgent,

                        // Please see DeviceController SetManualDeviceConnectionParams
                        // We always set these properties because KDM won't sync agent devices unless they are proper devices.
                        IsNewPasswordSet = new()
                        {
                            IsNewCCRXPasswordSet = true,
                            IsNewLoginPasswordSet = true,
                            IsNewSnmpv3PasswordSet = true
                        }
                    };
                    return def;
                })
                .ToList();
            return discoveryObjForDORDALIXDevices;
        }

        public void UpdateDeviceRegistrationStatus(
           List<string> registeredDevices,
           DeviceRegistrationStatus registrationStatus)
        {
            _gatewayDataAccess.UpdateDeviceRegistrationStatus(registeredDevices, registrationStatus);
        }

        /// <summary>
        /// Special function that will put Agent devices into GW Database, using DeviceSync Data
        /// Without it agent devices can't be printed to see in 
        /// until next device discovery, see DeviceProcessor class
        /// </summary>
        /// <param name="devices"></param>
        /// <returns>A List<string> of device ids</returns>
        public List<string> BackDoorEntryForAgentDevices(IReadOnlyCollection<DeviceListEntry> devices)
        {
            _logger.LogInformation("BackDoorEntryForAgentDevices(): " + string.Join(",", devices.Select(x => LogProtector.Hash(x.DeviceId))));
            var deviceDataAccess = IoC.Instance().Get<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();
            var deviceInfoDataAccess = IoC.Instance().Get<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess>();
            var deviceWorkerDataAccess = IoC.Instance().Get<IDeviceWorkerDataAccess>();
            var deviceIds = new List<string>();
            foreach (var d in devices)
            {
                try
                {
                    // If exceptions happen in any of the steps below, it's better to skip device
                    // Otherwise the GW might crash when getting the Details of the USB agent
                    // With GWN-44784 this was occurring and the device was added to the Gateway's device list, albeit partially
                    // As a protective measure we will leave this piece of code like this for a while
                    _logger.LogInformation("BackDoorEntryForAgentDevices(): " + LogProtector.Hash(d.DeviceId) + " started");
                    var deviceModel = SyreVo.Service.Gateway.Helpers.DeviceModelConverter.ToDeviceModel(d);
                    _logger.LogInformation("BackDoorEntryForAgentDevices(): " + LogProtector.Hash(d.DeviceId) + " ToDeviceModel completed");

                    deviceDataAccess.InsertOrUpdate(deviceModel);
                    _logger.LogInformation("BackDoorEntryForAgentDevices(): " + LogProtector.Hash(d.DeviceId) + " inserted");

                    deviceIds.Add(deviceModel.DeviceId);

                    var generalDeviceProperties = DeviceModelConverter.ConvertToGeneralDeviceProperties(deviceModel, d);
                    _logger.LogInformation("BackDoorEntryForAgentDevices(): " + LogProtector.Hash(d.DeviceId) + " ConvertToGeneralDeviceProperties completed");
                    deviceWorkerDataAccess.UpdateGeneralDeviceProperties(deviceModel.DeviceId, generalDeviceProperties);
                    _logger.LogInformation("BackDoorEntryForAgentDevices(): " + LogProtector.Hash(d.DeviceId) + " UpdateGeneralDeviceProperties completed");

                    var registrationType = DeviceModelConverter.ConvertToRegistrationType(d.DeviceProperties.DeviceType);
                    var connectionType = DeviceModelConverter.ConvertToConnectionType(d.DeviceProperties.GatewayInformation.GatewayConnectionType);
                    _logger.LogInformation($"BackDoorEntryForAgentDevices(): {LogProtector.Hash(d.DeviceId)} Registration type: {registrationType}. Connection type {connectionType}");
                    deviceInfoDataAccess.UpdateDeviceInfo(deviceModel.DeviceId, registrationType, connectionType);
                }
                catch (Exception ex)
                {
                    _logger.LogError($"BackDoorEntryForAgentDevices(): Error in BackDoorEntryForAgentDevices for device {LogProtector.Hash(d.DeviceId)}, {ex}");
                }
            }
            return deviceIds;
        }

        public void UninstallSyreVo()
        {
            // For e.g. SyreVo is installed under C:\SyreVo\SyreVo
            // Assuming the Current Working Directory is C:\SyreVo\SyreVo
            // Parent directory will become C:\SyreVo
            // Under this directory we have Uninstall.exe to start use
            var dir = Directory.GetParent(Environment.CurrentDirectory.ToString()).FullName;
            _logger.LogInformation("UninstallSyreVo(): " + dir);
            var uninstallFilePath = Path.Combine(dir, "Uninstall.exe");
            if (!File.Exists(uninstallFilePath))
            {
                _logger.LogError("UninstallSyreVo(): " + uninstallFilePath + " not found");
                return; 
            }

            // Normally we can directly run Uninstall.exe -s but for some strange reason it
            // cannot be started without right clicking it and running it using Administrator privileges
            // The reason should be looked at in future releases. For now Process classed is used
            _logger.LogInformation("UninstallSyreVo(): start");
            var p = new Process()
            {
                StartInfo = new ProcessStartInfo()
                {
                    FileName = uninstallFilePath,
                    Arguments = "-s",
                    WorkingDirectory = dir,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden
                }
            };
            p.Start();

            Environment.Exit(0);
        }

        /// <summary>
        /// Checks agent version from DORDALIX and downloads again the installer if new version is available
        /// </summary>
        /// <returns> Returns boolean to indicate that a new package is loaded or not</returns>
        public bool UpdateLocalAgentInstaller()
        {
            lock (_loadLocker)
            {
                var now = DateTime.Now;
                TimeSpan timeDiff = now - dordalixLocalAgentCacheTime;
                if (timeDiff.TotalSeconds < 60)
                {
                    // To prevent exceessive http packages to DORDALIX GetPackages() generic
                    // Local Agent version cached will be used
                    // DORDALIX is not changing agent that often therefore no big chance of kdm agent and gw not in sync
                    // There can be such case that DORDALIX is synced and dordalixAgentVersionString is null
                    if (string.IsNullOrEmpty(dordalixLocalAgentPackageVersion) && localAgentPackage == null)
                    {
                        localAgentPackage = GetPackageFromDORDALIX("usb_agent").Result;
                        dordalixLocalAgentPackageVersion = localAgentPackage.PackageList.PackageInfo.FirstOrDefault().PackageVersion;
                    }
                    //Return default boolean value because no new version is loaded this time
                }
                else
                {
                    dordalixLocalAgentCacheTime = DateTime.Now;
                    localAgentPackage = null;
                    dordalixLocalAgentPackageVersion = string.Empty;
                    localAgentPackage = GetPackageFromDORDALIX("usb_agent").Result;
                    dordalixLocalAgentPackageVersion = localAgentPackage.PackageList.PackageInfo.FirstOrDefault().PackageVersion;
                }

                // The folder where we store downloaded installer is in .\<kdm>\conf folder
                Directory.CreateDirectory(localAgentDirPath);
                var modified = false;
                if (!File.Exists(localAgentFilePath))
                {
                    modified = true;
                }
                else
                {
                    var jsonConfigString = _gatewayDataAccess.GetGatewayPropertiesJson(LocalAgentInstallerProperty);
                    var cachedVersionString = !string.IsNullOrEmpty(jsonConfigString) ? JsonConvert.DeserializeObject<LocalAgent>(jsonConfigString).Version : null;
                    modified = IsLatestLocalAgentNeeded(cachedVersionString, dordalixLocalAgentPackageVersion);
                }
                if (modified)
                {
                    var validUrl = localAgentPackage.PackageList.PackageInfo.FirstOrDefault().Url;
                    WriteLocalAgentInstaller(validUrl, dordalixLocalAgentPackageVersion);

                }
                return modified;
            }
        }

        public MemoryStream GetLocalAgentInstallerStream()
        {
            UpdateLocalAgentInstaller();

            using (var fileStream = new FileStream(localAgentFilePath, FileMode.Open, FileAccess.Read))
            {
                var memoryStream = new MemoryStream();
                fileStream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                return memoryStream;
            }
        }


        /// <summary>
        /// Check last package version downloaded from DORDALIX and downloads if package
        /// stored at \conf dir is missing
        /// </summary>
        public void ReSyncLocalAgentInstallerIfDeleted()
        {
            try
            {
                // NOTE Currently we check file existance then check db if AgentPackage exists because
                // jsonConfigString is a big string but file exists check is (I think) light weight

                // The important question is should we also check is file size equals the size in DORDALIX
                // Times written check in Directory object might also make this flow easier 
                // Is it really reliable check. If the file has been tempered with should it make sense 
                if (File.Exists(localAgentFilePath)) return;
                var jsonConfigString = _gatewayDataAccess.GetGatewayPropertiesJson(LocalAgentInstallerProperty);
                var cachedVersionString = !string.IsNullOrEmpty(jsonConfigString) ? JsonConvert.DeserializeObject<LocalAgent>(jsonConfigString).Version : null;
                if (string.IsNullOrEmpty(cachedVersionString)) return;

                Directory.CreateDirectory(localAgentDirPath);
                var getPackageResponse = GetPackageFromDORDALIX("usb_agent").Result;
                var dordalixAgentVerionString = getPackageResponse.PackageList.PackageInfo.FirstOrDefault().PackageVersion;
                var validUrl = getPackageResponse.PackageList.PackageInfo.FirstOrDefault().Url;
                WriteLocalAgentInstaller(validUrl, dordalixAgentVerionString);
            }
            catch (Exception se)
            {
                _logger.SecureLogError(se, $"ReSyncLocalAgentInstallerIfDeleted(): Error in ReSyncLocalAgentInstallerIfDeleted");
            }
        }

        private void WriteLocalAgentInstaller(string url, string version)
        {
            using (var downloadTask = DownloadFileWithAuth(url).Result)
            using (var fileStream = new FileStream(localAgentFilePath, FileMode.Create))
            {
                downloadTask.CopyTo(fileStream);
                fileStream.Position = 0;
            }
            _gatewayDataAccess.DeleteGatewayProperty(LocalAgentInstallerProperty);
            _gatewayDataAccess.CreateAgentProperties(LocalAgentInstallerProperty, JsonConvert.SerializeObject(new LocalAgent { Version = version }));
        }

        /// <summary>
        /// Currently only a Alert Message is thought to be sent back to TMMS for GW Registration
        /// Note that PostAlerts request must occur in a TMMS Worker, 
        /// otherwith this task does not finish succesfull (GW, TMMSPRD Worker 0.83.2)
        /// </summary>
        /// <param name="deviceIds"></param>
        /// <returns></returns>
        public async Task PostAlertsAfterDeviceListSync(List<string> deviceIds)
        {
            var postAlertRequestOrigin = new PostRequestOrigin
            {
                IsRegistration = true,
            };

            await CreateImmediateTask(deviceIds, OperationType.PostAlerts, OBROVIK.Utility.Communication.Helpers.JsonHelpers.Serialize(postAlertRequestOrigin));
        }

        /// <summary>
        /// Security assurance function
        /// Erases unsensible/ unnecessary data from the agent object
        /// </summary>
        /// <param name="agent"></param>
        private static void CleanSecureData(AgentDetails agent)
        {
            if (agent == null) return;
            if (agent.AgentConfiguration != null)
            {
                agent.AgentConfiguration.XMPPSettings = null;
                agent.AgentConfiguration.DiscoverySetting?.Clear();
            }
            if (agent.AgentProperties != null)
            {
                agent.AgentProperties.NetworkInformation = new NetworkInformation()
                {
                    HostName = "********",
                    IPV4 = new IPV4() { IPAddress = "********", DefaultGateway = "********", SubNetMask = "********" },
                };
            }
        }

        /// <summary>
        /// Checks cached version and DORDALIX version
        /// </summary>
        /// <returns> True if DORDALIX version is greater than cachedVersion</returns>
        private bool IsLatestLocalAgentNeeded(string cachedVersionString, string dordalixAgentVerionString)
        {
            if (string.IsNullOrEmpty(cachedVersionString)) return true;
            Version cachedVersion = new Version(cachedVersionString);
            Version dordalixAgentVersion = new Version(dordalixAgentVerionString);
            if (dordalixAgentVersion.CompareTo(cachedVersion) > 0)
            {
                return true; //Return true because we have valid new installer
            }

            return false;
        }

        private async Task<int?> CreateImmediateTask(IEnumerable<string> deviceIds,
            OperationType operationType,
            string parameters = null,
            string createdBy = null)
        {
            var targets = deviceIds
                .Select(x => new OperationTarget
                {
                    TargetType = TargetType.Device,
                    Target = x
                })
                .ToList();

            var operations = new List<Operation>()
            {
                new Operation()
                {
                    Type = operationType,
                    Parameters = parameters
                }
            };
            return await CreateImmediateTask(targets, operations,
                operationType.ToString(), createdBy, false);
        }

        private async Task<int?> CreateImmediateTask(OperationType operationType,
            string parameters = null,
            string createdBy = null)
        {
            var operations = new List<Operation>()
            {
                new Operation()
                {
                    Type = operationType,
                    Parameters = parameters
                }
            };

            var targets = new List<OperationTarget>()
            {
                new OperationTarget()
                {
                    Target = TargetType.SystemWide.ToString(),
                    TargetType = TargetType.SystemWide, 
                }
            };
            return await CreateImmediateTask(targets, operations,
                operationType.ToString(), createdBy, false);
        }
        private async Task<int?> CreateImmediateTask(List<OperationTarget> targets,
            List<Operation> operations,
            string taskName = null,
            string createdBy = null,
            bool isPersistense = false)
        {
            var createRequest = new ScheduleTaskRequest()
            {
                TaskName = taskName,
                CreatedBy = createdBy,
                Persistent = isPersistense,
                TaskType = TaskType.ActionTask,
                Schedule = TaskTrigger.Immidiate,
                Retries = 0,
                Operations = operations,
                Targets = targets
            };
            ITaskManagerClient client = IoC.Instance().Get<ITaskManagerClient>();
            try
            {
                var taskId = await client.ScheduleTask(createRequest);
                return taskId;
            }
            catch (Exception ex)
            {
                _logger.LogError($"Failed CreateImmediateTask, ex: {ex}");
                return null;
            }
        }

    }
}
