/*
 * Builds this gateway's agent registration request and token requests, converts discovery settings
 * both ways between DiscoverySetting and DiscoveryDetails, and gathers the last day's completed
 * tasks for a CSV report. The registration request is filled from _agentInformationManager calls,
 * the local time zone and the connection mode. The two discovery mappers mirror each other field
 * by field, with two exceptions: one direction replaces empty web-service logins with "Admin", and
 * the other clears the SNMP algorithm when authentication or privacy is off. The task report reads
 * task rows and per-device results through _gatewayDataAccess and hands the grouped rows to
 * ConstructGatewayTaskResultCSV in the same partial class.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Communication;
using OBROVIK.Utility.Common;
using OBROVIK.Utility.DomainModel;
using OBROVIK.Utility.DomainModel.DeviceController;
using OBROVIK.Utility.DomainModel.Discovery;
using OBROVIK.Utility.DomainModel.FeatureSupport;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.FileStorage;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using Newtonsoft.Json;
using Quartz;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.Service
{
    public partial class GatewayService : IGatewayService
    {
        /// <summary>
        /// Network information is fetched first because both the unique-information call and the
        /// agent id reuse it. Version information is materialized into a list. Migration settings
        /// are added only when a source agent id is supplied, so a plain registration carries none.
        /// </summary>
        private async Task<AgentRegistrationRequest> ConstructAgentModel(ConnectionMode connectionMode, string description, string sourceAgentId = null)
        {
            var agent = new AgentRegistrationRequest()
            {
                AgentDetails = new AgentDetails()
                {
                    AgentProperties = new AgentProperties()
                },
            };

            var netInfo = await _agentInformationManager.GetNetworkInformation();

            agent.AgentDetails.AgentProperties.AgentType = AgentType.Gateway;
            agent.AgentDetails.AgentProperties.AgentProductInformation = await _agentInformationManager.GetAgentProductionInformation();
            agent.AgentDetails.AgentProperties.AgentVersionInformation = (await _agentInformationManager.GetAgentVersionInfo()).ToList();
            agent.AgentDetails.AgentProperties.AgentUniqueInformation = await _agentInformationManager.GetAgentUniqueInformation(description, netInfo);
            agent.AgentDetails.AgentProperties.NetworkInformation = netInfo.NetworkInformation;
            agent.AgentDetails.AgentProperties.AgentCapability = await _agentInformationManager.GetAgentCapability();
            // Encodes the local UTC offset as hours followed by minutes in one integer. For +05:30
            // the TimeSpan prints "05:30:00", splits into "05" and "30", and "0530" converts to
            // 530. For -08:00, "-0800" gives -800. The offset is taken for the current instant, so
            // it reflects whatever daylight saving is in effect now.
            TimeSpan timeOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            string[] calculatedValues = timeOffset.ToString().Split(':');
            agent.AgentDetails.AgentProperties.TimeZone = Convert.ToInt32(calculatedValues[0] + calculatedValues[1]);

            // Anonymous mode follows IsSecureMode. The XMPP connection mode is set only for the
            // HTTP reverse connection and keeps its default for every other mode.
            var setting = new AgentConnectionSetting()
            {
                AnonymousMode = IsSecureMode ? OnOffType.On : OnOffType.Off
            };

            if (connectionMode == ConnectionMode.HttpReverseConnection)
                setting.XMPPConnectionMode = XMPPConnectionType.LongTermConnection;
            agent.AgentDetails.AgentProperties.AgentConnectionSetting = setting;
            
            if(netInfo != null)
            {
                // The agent id is the MAC address with its colons stripped, placed behind a fixed
                // prefix, so "00:1A:2B:3C:4D:5E" becomes "ngw-001A2B3C4D5E".
                agent.AgentDetails.AgentId = "ngw-" + netInfo.MACAddress.Replace(":", string.Empty);
            }
            if (!string.IsNullOrEmpty(sourceAgentId))
            {
                agent.AgentDetails.AgentProperties.AgentMigrationSetting = new AgentMigrationSetting()
                {
                    SourceAgentId = sourceAgentId
                };
            }
            return agent;
        }

        public string GatewayNVersion()
        {
            var fileVersionAttribute = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyFileVersionAttribute>().Version;
            return fileVersionAttribute.Remove(fileVersionAttribute.LastIndexOf('.'), 1);
        }

        #region Common Method

        /// <summary>
        /// Packs the arguments into an access-token request without checking them; any optional
        /// credential that is not passed stays null in the request.
        /// </summary>
        private Utility.DomainModel.AccessToken.AccessTokenRequest CreateAccessTokenRequest(string clientId, string clientRef,
             Utility.DomainModel.AccessToken.Enum.TokenGrantType grantType,
            string username = null, string password = null, string code = null, string refreshToken = null)
        {
            return new Utility.DomainModel.AccessToken.AccessTokenRequest()
            {
                ClientId = clientId,
                ClientRef = clientRef,
                GrantType = grantType,
                UserName = username,
                Password = password,
                Code = code,
                RefreshToken = refreshToken
            };
        }

        #region CONVERTER
        /// <summary>
        /// Converts a DiscoverySetting into DiscoveryDetails. At most one scope block is created,
        /// chosen by DiscoveryScopeType. A scope type that matches none of the three branches
        /// leaves every scope block as constructed.
        /// </summary>
        private Utility.DomainModel.Discovery.DiscoveryDetails MapDORDALIXDiscoveryToGW(DiscoverySetting disc)
        {
            var discovery = new Utility.DomainModel.Discovery.DiscoveryDetails();

            if (disc.DiscoveryScopeType == DiscoveryScopeType.LocalNetwork)
            {
                discovery.ByLocalNetwork = new OBROVIK.Utility.DomainModel.Discovery.ByLocalNetwork();
                discovery.ByLocalNetwork.UseIPv4 = disc.UseIPV4 == OnOffType.On ? true : false;
                discovery.ByLocalNetwork.UseIPv6 = disc.UseIPV6 == OnOffType.On ? true : false;
            }
            else if (disc.DiscoveryScopeType == DiscoveryScopeType.RangesAddresses)
            {
                discovery.ByRangesAddresses = new OBROVIK.Utility.DomainModel.Discovery.ByRangesAddresses();

                // Each IPRange becomes a DiscoveryRange with the same start and end IP, in the
                // same order.
                discovery.ByRangesAddresses.RangesAddresses = disc.IPRange.Select<IPRange, OBROVIK.Utility.DomainModel.Discovery.DiscoveryRange>(x =>
                new OBROVIK.Utility.DomainModel.Discovery.DiscoveryRange
                {
                    EndIp = x.EndIP,
                    StartIp = x.StartIP
                }).ToArray();
            }
            else if (disc.DiscoveryScopeType == DiscoveryScopeType.Addresses)
            {
                discovery.ByAddresses = new OBROVIK.Utility.DomainModel.Discovery.ByAddresses();

                discovery.ByAddresses.Addresses = disc.IP;
            }

            discovery.Label = disc.Description;

            discovery.DeviceConnectionParams = new OBROVIK.Utility.DomainModel.Device.DeviceConnectionParams();

            discovery.DeviceConnectionParams.TcpPort = disc.CommunicationSetting.PrintPort;

            discovery.DeviceConnectionParams.SnmpTimeout = disc.CommunicationSetting.SNMPTimeout;

            discovery.DeviceConnectionParams.SnmpRetries = disc.CommunicationSetting.SNMPRetries;

            // Only the two listed protocol modes set the version flags; any other mode leaves both
            // flags at their constructed values.
            if (disc.CommunicationSetting.SNMPProtocolModeType == SNMPProtocolModeType.SNMPv1v2)
            {
                discovery.DeviceConnectionParams.IsUseSnmpv1v2 = true;
                discovery.DeviceConnectionParams.IsUseSnmpv3 = false;
            }
            else if (disc.CommunicationSetting.SNMPProtocolModeType == SNMPProtocolModeType.SNMPv3)
            {
                discovery.DeviceConnectionParams.IsUseSnmpv1v2 = false;
                discovery.DeviceConnectionParams.IsUseSnmpv3 = true;
            }

            //V1/V2
            discovery.DeviceConnectionParams.ReadCommunity = disc.CommunicationSetting.SNMPReadCommunity;
            discovery.DeviceConnectionParams.WriteCommunity = disc.CommunicationSetting.SNMPWriteCommunity;

            //V3
            discovery.DeviceConnectionParams.SnmpV3UserName = disc.CommunicationSetting.SNMPUsername;
            discovery.DeviceConnectionParams.SnmpV3Password = disc.CommunicationSetting.SNMPPassword;
            discovery.DeviceConnectionParams.SnmpV3ContextName = disc.CommunicationSetting.SNMPContext;
            discovery.DeviceConnectionParams.SnmpV3Authentycation = disc.CommunicationSetting.SNMPAuthentication == OnOffType.On ? true : false;

            // The authentication and privacy algorithms are mapped independently of their on/off
            // switches, so a method is copied even when the matching switch is off.
            if (disc.CommunicationSetting.SNMPAuthenticationType == SNMPAuthenticationType.MD5)
            {
                discovery.DeviceConnectionParams.SnmpV3AuthentycationMethod = OBROVIK.Utility.DomainModel.DeviceController.Enum.AuthProtocol.MD5;
            }
            else if (disc.CommunicationSetting.SNMPAuthenticationType == SNMPAuthenticationType.SHA)
            {
                discovery.DeviceConnectionParams.SnmpV3AuthentycationMethod = OBROVIK.Utility.DomainModel.DeviceController.Enum.AuthProtocol.SHA;
            }

            discovery.DeviceConnectionParams.SnmpV3IsEncryption = disc.CommunicationSetting.SNMPPrivacy == OnOffType.On ? true : false;
            if (disc.CommunicationSetting.SNMPPrivacyType == SNMPPrivacyType.DES)
            {
                discovery.DeviceConnectionParams.SnmpV3EncryptionType = OBROVIK.Utility.DomainModel.DeviceController.Enum.PrivProtocol.DES;
            }
            else if (disc.CommunicationSetting.SNMPPrivacyType == SNMPPrivacyType.AES)
            {
                discovery.DeviceConnectionParams.SnmpV3EncryptionType = OBROVIK.Utility.DomainModel.DeviceController.Enum.PrivProtocol.AES;
            }

            // A null or empty web-service user name or password is replaced by "Admin". The
            // reverse mapper copies only non-empty values, so a round trip turns an empty login
            // into "Admin".
            discovery.DeviceConnectionParams.LoginUserName = (disc.CommunicationSetting.WSUserName?.Length > 0) ? disc.CommunicationSetting.WSUserName : "Admin";

            discovery.DeviceConnectionParams.LoginPassword = (disc.CommunicationSetting.WSPassword?.Length > 0) ? disc.CommunicationSetting.WSPassword : "Admin";

            discovery.DeviceConnectionParams.IsUseSSL = disc.CommunicationSetting.WSUseSSL == OnOffType.On ? true : false;

            //Because if device is newly discover will always prompt to configure the password, so need to hardcode here to always set to true.
            discovery.DeviceConnectionParams.IsNewPasswordSet = new OBROVIK.Utility.DomainModel.Device.NewPasswordSet
            {
                IsNewCCRXPasswordSet = true,
                IsNewLoginPasswordSet = true,
                IsNewSnmpv3PasswordSet = true
            };

            discovery.AutoRegistration = disc.AutoDeviceRegistration == OnOffType.On ? true : false;
            discovery.DiscoverUSBDevice = disc.DiscoverUSBDevice == OnOffType.On ? true : false;
            // LastRefreshTime is copied only when it has a value. On the way back, a value of 0 is
            // turned into null.
            if (disc.LastRefreshTime.HasValue)
                discovery.LastRefreshTime = disc.LastRefreshTime.Value;
            discovery.DiscoveryId = disc.DiscoveryId;

            return discovery;
        }

        /// <summary>
        /// Converts DiscoveryDetails back into a DiscoverySetting. The scope blocks are tested in
        /// the order addresses, ranges, local network, so if several are set the first non-null one
        /// wins and the others are dropped.
        /// </summary>
        private DiscoverySetting MapGWDiscoveryToDORDALIX(Utility.DomainModel.Discovery.DiscoveryDetails disc)
        {
            var discovery = new DiscoverySetting();
            if (disc.ByAddresses != null)
            {
                discovery.DiscoveryScopeType = DiscoveryScopeType.Addresses;
                discovery.IP = disc.ByAddresses.Addresses.ToList<string>();
            }
            else if (disc.ByRangesAddresses != null)
            {
                discovery.DiscoveryScopeType = DiscoveryScopeType.RangesAddresses;

                discovery.IPRange = disc.ByRangesAddresses.RangesAddresses.Select<OBROVIK.Utility.DomainModel.Discovery.DiscoveryRange, IPRange>(range =>
                          new IPRange
                          {
                              EndIP = range.EndIp,
                              StartIP = range.StartIp
                          }).ToList();
            }
            else if (disc.ByLocalNetwork != null)
            {
                discovery.DiscoveryScopeType = DiscoveryScopeType.LocalNetwork;
                discovery.UseIPV4 = disc.ByLocalNetwork.UseIPv4 ? OnOffType.On : OnOffType.Off;
                discovery.UseIPV6 = disc.ByLocalNetwork.UseIPv6 ? OnOffType.On : OnOffType.Off;
            }

            discovery.Description = disc.Label;

            discovery.CommunicationSetting = new CommunicationSetting();
            discovery.CommunicationSetting.PrintPort = disc.DeviceConnectionParams.TcpPort;
            discovery.CommunicationSetting.SNMPRetries = disc.DeviceConnectionParams.SnmpRetries;
            discovery.CommunicationSetting.SNMPTimeout = disc.DeviceConnectionParams.SnmpTimeout;

            // IsUseSnmpv1v2 takes precedence: when both flags are true the mode becomes SNMPv1v2,
            // and when neither is true the mode stays unset.
            if (disc.DeviceConnectionParams.IsUseSnmpv1v2)
            {
                discovery.CommunicationSetting.SNMPProtocolModeType = SNMPProtocolModeType.SNMPv1v2;
            }
            else if (disc.DeviceConnectionParams.IsUseSnmpv3)
            {
                discovery.CommunicationSetting.SNMPProtocolModeType = SNMPProtocolModeType.SNMPv3;
            }

            //V1/V2
            discovery.CommunicationSetting.SNMPReadCommunity = disc.DeviceConnectionParams.ReadCommunity;
            discovery.CommunicationSetting.SNMPWriteCommunity = disc.DeviceConnectionParams.WriteCommunity;

            //V3
            discovery.CommunicationSetting.SNMPUsername = disc.DeviceConnectionParams.SnmpV3UserName;
            discovery.CommunicationSetting.SNMPPassword = disc.DeviceConnectionParams.SnmpV3Password;
            discovery.CommunicationSetting.SNMPContext = disc.DeviceConnectionParams.SnmpV3ContextName;
            discovery.CommunicationSetting.SNMPAuthentication = disc.DeviceConnectionParams.SnmpV3Authentycation ? OnOffType.On : OnOffType.Off;

            // When authentication is off, the algorithm is cleared to null whatever method the
            // source carried. Privacy below follows the same rule.
            if (discovery.CommunicationSetting.SNMPAuthentication == OnOffType.Off) discovery.CommunicationSetting.SNMPAuthenticationType = null;
            else if (disc.DeviceConnectionParams.SnmpV3AuthentycationMethod == OBROVIK.Utility.DomainModel.DeviceController.Enum.AuthProtocol.MD5)
            {
                discovery.CommunicationSetting.SNMPAuthenticationType = SNMPAuthenticationType.MD5;
            }
            else if (disc.DeviceConnectionParams.SnmpV3AuthentycationMethod == OBROVIK.Utility.DomainModel.DeviceController.Enum.AuthProtocol.SHA)
            {
                discovery.CommunicationSetting.SNMPAuthenticationType = SNMPAuthenticationType.SHA;
            }

            discovery.CommunicationSetting.SNMPPrivacy = disc.DeviceConnectionParams.SnmpV3IsEncryption ? OnOffType.On : OnOffType.Off;
            if (discovery.CommunicationSetting.SNMPPrivacy == OnOffType.Off) discovery.CommunicationSetting.SNMPPrivacyType = null;
            else if (disc.DeviceConnectionParams.SnmpV3EncryptionType == OBROVIK.Utility.DomainModel.DeviceController.Enum.PrivProtocol.DES)
            {
                discovery.CommunicationSetting.SNMPPrivacyType = SNMPPrivacyType.DES;
            }
            else if (disc.DeviceConnectionParams.SnmpV3EncryptionType == OBROVIK.Utility.DomainModel.DeviceController.Enum.PrivProtocol.AES)
            {
                discovery.CommunicationSetting.SNMPPrivacyType = SNMPPrivacyType.AES;
            }

            // The login name and password are copied only when non-empty, so empty values leave
            // the new CommunicationSetting's own values in place.
            if (disc.DeviceConnectionParams.LoginUserName?.Length > 0) discovery.CommunicationSetting.WSUserName = disc.DeviceConnectionParams.LoginUserName;
            if (disc.DeviceConnectionParams.LoginPassword?.Length > 0) discovery.CommunicationSetting.WSPassword = disc.DeviceConnectionParams.LoginPassword;
            discovery.CommunicationSetting.WSUseSSL = disc.DeviceConnectionParams.IsUseSSL ? OnOffType.On : OnOffType.Off;

            discovery.AutoDeviceRegistration = disc.AutoRegistration ? OnOffType.On : OnOffType.Off;
            discovery.DiscoverUSBDevice = disc.DiscoverUSBDevice ? OnOffType.On : OnOffType.Off;
            // A LastRefreshTime of 0 is treated as absent and maps to null, the inverse of the
            // HasValue check in MapDORDALIXDiscoveryToGW.
            discovery.LastRefreshTime = disc.LastRefreshTime != 0 ? (long?)disc.LastRefreshTime : null;
            discovery.DiscoveryId = disc.DiscoveryId;

            return discovery;
        }

        /// <summary>
        /// Collects tasks completed since the cutoff, attaches their grouped device results, and
        /// renders them through ConstructGatewayTaskResultCSV. Returns null instead of a stream
        /// when no task qualifies.
        /// </summary>
        private Stream ConstructConsolidatedTaskResultCSV(CultureInfo culture)
        {
            // The cutoff passed to the data layer is the current UTC time minus 24 hours.
            var startTime = new TimeSpan(24, 0, 0);
            var requiredDate = DateTime.UtcNow - startTime;
            var taskids = _gatewayDataAccess.GetCompletedTasksForAgentLog(requiredDate);
            List<CombinedTaskResult> printTaskResults = new List<CombinedTaskResult>();
            foreach (var taskId in taskids)
            {
                CombinedTaskResult combinedTaskResult = new CombinedTaskResult();
                combinedTaskResult.taskResult = _gatewayDataAccess.GetTaskByTaskId(taskId);
                // The task's stored JSON definition is parsed to find its target types. A printer
                // target takes precedence, so a task with both printer and discovery targets is
                // reported with device operation results, not discovery results.
                var scheduleTask = JsonConvert.DeserializeObject<ScheduleTaskRequest>(combinedTaskResult.taskResult.JsonDefinitions);
                var isPrint = scheduleTask.Targets.Any(item => item.TargetType == TargetType.Printer);
                var isDiscovery = scheduleTask.Targets.Any(item => item.TargetType == TargetType.Discovery);
                if (isPrint)
                {
                    var deviceResult = _gatewayDataAccess.GetDeviceInfoForTaskDownload(taskId);
                    // Rows are grouped by model, serial number, IP address and host name, so one
                    // device with several operations becomes one group holding all of its
                    // operation rows.
                    var tempDetails = deviceResult.GroupBy(c => new { c.ModelName, c.SerialNumber, c.IPAddress, c.HostName })
                        .Select(gcs => new GroupedOperationDetailsDownload
                        {
                            ModelName = gcs.Key.ModelName,
                            SerialNumber = gcs.Key.SerialNumber,
                            IPAddress = gcs.Key.IPAddress,
                            HostName = gcs.Key.HostName,
                            DeviceOperation = gcs.ToList()
                        });
                    combinedTaskResult.deviceDetails = tempDetails.ToList<GroupedOperationDetailsDownload>();
                }
                else if (isDiscovery)
                {
                    // Discovery tasks use the same grouping, applied to their discovery result
                    // rows.
                    var deviceResult = _gatewayDataAccess.GetDiscoverTaskInfoForDownload(taskId);
                    var tempDetails = deviceResult.GroupBy(c => new { c.ModelName, c.SerialNumber, c.IPAddress, c.HostName })
                        .Select(gcs => new GroupedOperationDetailsDownload
                        {
                            ModelName = gcs.Key.ModelName,
                            SerialNumber = gcs.Key.SerialNumber,
                            IPAddress = gcs.Key.IPAddress,
                            HostName = gcs.Key.HostName,
                            DeviceOperation = gcs.ToList()
                        });
                    combinedTaskResult.deviceDetails = tempDetails.ToList<GroupedOperationDetailsDownload>();
                }
                else
                {
                    // A task with neither target type still appears in the report, with only its
                    // task-level lines.
                    combinedTaskResult.deviceDetails = null;
                }
                printTaskResults.Add(combinedTaskResult);
            }
            if (printTaskResults.Count > 0)
            {
                return ConstructGatewayTaskResultCSV(printTaskResults, culture);
            }
            else
            {
                return null;
            }
        }
        #endregion CONVERTER
        #endregion Common Method
    }
}
