 /*
  * Gathers facts about the host machine and this gateway agent, and builds agent configuration
  * objects for messages sent to TMMS. Network data starts from one adapter chosen by
  * NetworkInterfaceHelper. GetNetworkInformation turns that adapter into addresses, host name, MAC
  * address and link type through the private helpers, and GetAgentUniqueInformation can derive an
  * asset number from its result. Product, version and capability data are mostly fixed values. The
  * component version is read from a package manifest on disk, and the discovery limits come from
  * gateway settings.
  */
 using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using SyreVo.Service.Gateway.Helpers;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Settings;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using EnumType = SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;

namespace SyreVo.Service.Gateway.Service
{
    public class AgentInformationManager : IAgentInformationManager
    {
        #region Private members

        /// <summary>
        /// Gateway settings; only Discovery.MaxTargets and Discovery.MaxRanges are read from them,
        /// when the capability report is built.
        /// </summary>
        private readonly IOptions<GatewaySettings> _gatewaySettings;

        private ILogger<IAgentInformationManager> _logger { get; set; }

        private static string[] supportedCommands = new string[]
        {
            "get_snapshot",
            "set_agent_config",
            "upgrade_firmware",
            "restart",
            "get_all_alerts",
            "get_agent_log",
            "refresh_devices",
            "set_device_config",
            "reconnect_agent",
            "update_software",
            "send_file"
        };

        private static string[] supportedLogs = new string[] { "STATUS_PAGE", "AGENT_LOG", "AGENT_AUDIT_LOG" };

        #endregion Private members

        #region Constructor

        /// <summary>
        /// Both dependencies are required; passing null for either one throws
        /// ArgumentNullException.
        /// </summary>
        public AgentInformationManager(IOptions<GatewaySettings> gatewaySettings, ILogger<IAgentInformationManager> logger)
        {
            _gatewaySettings = gatewaySettings ?? throw new ArgumentNullException(nameof(gatewaySettings));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }
        #endregion Constructor

        #region Get Information

        public async Task<NetworkInterfaceInformation> GetNetworkInformation()
        {
            // Every later value (MAC address, addresses, link type) comes from this one adapter,
            // while the host name applies to the whole machine.
            NetworkInterface adapter = NetworkInterfaceHelper.GetNetworkInterface();

            if (adapter == null)
            {
                _logger.LogDebug($"HardwareManager.{nameof(GetNetworkInformation)}(): no network interfaces");
                // Callers get null rather than a partial object when no adapter is available;
                // GetAgentUniqueInformation copes with this by leaving the MAC address and asset
                // number unset.
                return null;
            }

            string macAddress = adapter.GetPhysicalAddress().ToString();
            // The speed mode is inferred from the adapter type alone, not from a measured link
            // speed; see GetEtherModeType.
            EnumType.EtherModeType currentSpeedMode = GetEtherModeType(adapter.NetworkInterfaceType);

            string hostName = Dns.GetHostName();
            var IPV4 = GetIp4(adapter);
            var IPV6 = GetIp6(adapter);
            EnumType.NetworkInterfaceType networkInterfaceType = GetNetworkInterfaceType(adapter);

            NetworkInformation networkInformation = new NetworkInformation
            {
                EtherMode = currentSpeedMode,
                HostName = hostName,
                IPV4 = IPV4,
                IPV6 = IPV6,
                NetworkInterfaceType = networkInterfaceType
            };

            return new NetworkInterfaceInformation
            {
                NetworkInformation = networkInformation,
                MACAddress = macAddress
            };
        }

        public async Task<AgentProductInformation> GetAgentProductionInformation()
        {
            return new AgentProductInformation
            {
                ProductName = "NetGateway",
                OSVersion = RuntimeInformation.OSDescription
            };
        }

        public async Task<IEnumerable<AgentVersionInfo>> GetAgentVersionInfo()
        {
            return new List<AgentVersionInfo>
            {
                new AgentVersionInfo
                {
                    // Only the Component entry is read at run time, from the package manifest. The
                    // Flash, Bios and Firmware entries are constant strings, and the architecture
                    // is x64 or x86 depending on OS bitness. A failure to read or parse the
                    // manifest is not caught here and surfaces from this method.
                    AgentVersionType = EnumType.AgentVersionInformationType.Component,
                    Version = GatewayNVersion()
                },
                new AgentVersionInfo
                {
                    AgentVersionType = EnumType.AgentVersionInformationType.Flash,
                    Version = "1.0"
                },
                new AgentVersionInfo
                {
                    AgentVersionType = EnumType.AgentVersionInformationType.Bios,
                    Version = "1.0"
                },
                new AgentVersionInfo
                {
                    AgentVersionType = EnumType.AgentVersionInformationType.Firmware,
                    Version = "1.5"
                },
                new AgentVersionInfo
                {
                    AgentVersionType = EnumType.AgentVersionInformationType.ArchitectureType,
                    Version = Environment.Is64BitOperatingSystem ? "x64" : "x86"
                }
            };
        }

        public async Task<AgentCapability> GetAgentCapability()
        {
            // Reports one command at a time, relay off, two log report types, five updatable
            // features and two discovery scopes; the scope limits are read from the current
            // settings on each call.
            AgentCapability agentCapability = new AgentCapability()
            {
                MaxCommands = 1,
                RelayServer = EnumType.OnOffType.Off,
                SupportedLogType = new List<EnumType.ReportType>()
                {
                    EnumType.ReportType.AgentLog,
                    EnumType.ReportType.HardwareStatusPage
                },
                SupportedFeature = new List<EnumType.UpdatedFeatureType>
                {
                    EnumType.UpdatedFeatureType.AgentLog,
                    EnumType.UpdatedFeatureType.AgentConfig,
                    EnumType.UpdatedFeatureType.IPConfig,
                    EnumType.UpdatedFeatureType.AgentFirmware,
                    EnumType.UpdatedFeatureType.DeviceDiscoveryConfig

                },
                SupportedDiscoveryScope = new List<SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.DiscoveryScope>()
                {
                    new SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.DiscoveryScope
                    {
                        ScopeType = EnumType.DiscoveryScopeType.Target,
                        MaxTargetSize = _gatewaySettings.Value.Discovery.MaxTargets
                    },
                    new SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.DiscoveryScope
                    {
                        ScopeType = EnumType.DiscoveryScopeType.Range,
                        MaxTargetSize = _gatewaySettings.Value.Discovery.MaxRanges
                    }
                },
            };
            return agentCapability;
        }

        public async Task<AgentUniqueInformation> GetAgentUniqueInformation(string description, NetworkInterfaceInformation netInfo)
        {
            // Description is set before the try block, so it is kept even when the network fields
            // below cannot be filled.
            var uniqueInfo = new SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.AgentUniqueInformation
            {
                Description = description
            };

            // If netInfo is null, MacAddress becomes null and the next line throws. If IPV4 is
            // null (the adapter has no IPv4 address), MacAddress is kept and the asset number
            // stays unset. In both cases the NullReferenceException is swallowed and the object is
            // still returned.
            try
            {
                uniqueInfo.MacAddress = netInfo?.MACAddress;
                uniqueInfo.AssetNumber = "ngw" + netInfo.NetworkInformation.IPV4.IPAddress.Replace(".", string.Empty);
            }
            catch (NullReferenceException )
            {}

            return uniqueInfo;
        }
        #endregion

        #region Construct Configuration

        /// <summary>
        /// Returns null when the setup, its registration or its agent setting is missing. Otherwise
        /// it copies the discovery settings if present and fills defaults into the agent setting.
        /// </summary>
        public AgentConfiguration ConstructPreConfiguredAgentConfiguration(ReviewModel gwSetup)
        {
            AgentConfiguration configuration = new AgentConfiguration();

            if (gwSetup == null || gwSetup.Registration == null || gwSetup.Registration.AgentSetting == null)
            {
                return null;
            }

            if (gwSetup.Registration.DiscoverySetting != null)
            {
                // ToList builds a new list, but the elements in it are the same objects as in the
                // registration.
                configuration.DiscoverySetting = gwSetup.Registration.DiscoverySetting.ToList();
            }

            // Defaults are written into the caller's own AgentSetting object, so the review model
            // passed in is changed, and the returned configuration refers to that same object.
            if (gwSetup.Registration.AgentSetting.autoUpgradeSetting == null)
            {
                gwSetup.Registration.AgentSetting.autoUpgradeSetting = new AutoUpgradeSetting();
                gwSetup.Registration.AgentSetting.autoUpgradeSetting.AutoUpgrade = EnumType.OnOffType.On;
                gwSetup.Registration.AgentSetting.autoUpgradeSetting.TimeSettingType = EnumType.UpgradeTimeSettingType.Hourly;
            }
            
            if(gwSetup.Registration.AgentSetting.taskExecution == null)
            {
                // When task execution is unset, it mirrors whether the reserved task service's
                // current configuration is enabled; that service is resolved from the IoC
                // container at call time.
                var taskConf = OBROVIK.Utility.Ioc.IoC.Instance().GetRequiredService<IReservedTaskService>().GetCurrnetConfiguration();
                gwSetup.Registration.AgentSetting.taskExecution = taskConf.IsEnabled ? EnumType.OnOffType.On : EnumType.OnOffType.Off;
            }

            configuration.AgentSetting = gwSetup.Registration.AgentSetting;
            return configuration;
        }

        /// <summary>
        /// Builds a configuration whose new AgentSetting carries only the discovery interval and
        /// the auto-upgrade setting; DiscoverySetting and all other agent fields keep their
        /// defaults.
        /// </summary>
        public async Task<AgentConfiguration> ConstructAutoUpdateSettingConfiguration(int discoveryInterval, AutoUpgradeSetting autoUpgradeSetting)
        {
            AgentConfiguration configuration = new AgentConfiguration();

            configuration.AgentSetting = new AgentSetting();
            configuration.AgentSetting.discoveryInterval = discoveryInterval;
            configuration.AgentSetting.autoUpgradeSetting = autoUpgradeSetting;

            return configuration;
        }

        #endregion Construct Configuration

        #region Helpers

        /// <summary>
        /// Describes the adapter's first IPv4 unicast address, or returns null when the adapter has
        /// none.
        /// </summary>
        private IPV4 GetIp4(NetworkInterface adapter)
        {
            UnicastIPAddressInformation ip = adapter.GetIPProperties().UnicastAddresses.FirstOrDefault(x =>
                                                x.Address.AddressFamily == AddressFamily.InterNetwork);

            if (ip == null)
            {
                return null;
            }

            // The default gateway is the first IPv4 gateway address; it is null when there are no
            // gateways or none of them is IPv4.
            var defautGateway = adapter.GetIPProperties().GatewayAddresses.Count() > 0 ?
                                   adapter.GetIPProperties().GatewayAddresses.FirstOrDefault(x =>
                                   x.Address.AddressFamily == AddressFamily.InterNetwork) : null;

            var dnsServers = adapter.GetIPProperties().DnsAddresses
                                        .Where(x => x.AddressFamily == AddressFamily.InterNetwork).ToArray();

            string primaryDNSServer = string.Empty;
            string secondaryDNSServer = string.Empty;
            // The first two IPv4 DNS servers fill primary and secondary in order. With one server
            // the secondary stays empty, with none both stay empty strings, and any servers after
            // the second are ignored.
            if (dnsServers.Length >= 2)
            {
                primaryDNSServer = dnsServers[0].ToString();
                secondaryDNSServer = dnsServers[1].ToString();
            }
            else if (dnsServers.Length > 0)
            {
                primaryDNSServer = dnsServers[0].ToString();
            }

            // Because && short-circuits, the DHCP and automatic private addressing flags are
            // queried only on Windows; on other systems both report Off.
            return new IPV4
            {
                Protocol = EnumType.OnOffType.On,
                DHCP = OperatingSystem.IsWindows() && adapter.GetIPProperties().GetIPv4Properties().IsDhcpEnabled ? EnumType.OnOffType.On : EnumType.OnOffType.Off,
                AutoIp = OperatingSystem.IsWindows() && adapter.GetIPProperties().GetIPv4Properties().IsAutomaticPrivateAddressingEnabled ? EnumType.OnOffType.On : EnumType.OnOffType.Off,
                IPAddress = ip.Address.ToString(),
                SubNetMask = ip.IPv4Mask.ToString(),
                DefaultGateway = defautGateway?.Address.ToString(),
                DomainName = adapter.GetIPProperties().DnsSuffix,
                PrimaryDNSServer = primaryDNSServer,
                SecondaryDNSServer = secondaryDNSServer
            };
        }

        private IPV6 GetIp6(NetworkInterface adapter)
        {
            // Only a link-local IPv6 address is reported; global IPv6 addresses are not looked at.
            IPAddress localAddress = adapter.GetIPProperties().UnicastAddresses.Select(x => x.Address).FirstOrDefault(
                ip => ip.IsIPv6LinkLocal);

            if (localAddress == null)
            {
                return new IPV6
                {
                    Protocol = EnumType.OnOffType.Off
                };
            }

            return new IPV6
            {
                Protocol = EnumType.OnOffType.On,
                LinkLocalIPAddress = localAddress.ToString()
            };
        }

        private EnumType.NetworkInterfaceType GetNetworkInterfaceType(NetworkInterface adapter)
        {
            // Only Wireless80211 maps to WiFi; every other adapter type, including loopback or
            // tunnel, is reported as Ethernet.
            if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
            {
                return EnumType.NetworkInterfaceType.WiFi;
            }
            else
            {
                return EnumType.NetworkInterfaceType.Ethernet;
            }
        }

        private EnumType.EtherModeType GetEtherModeType(NetworkInterfaceType type)
        {
            // AutoSensing is the fallback, so plain Ethernet and wireless adapters get it; only
            // the two FastEthernet types and GigabitEthernet map to fixed modes.
            EnumType.EtherModeType speedMode = EnumType.EtherModeType.AutoSensing;
            switch (type)
            {
                case NetworkInterfaceType.FastEthernetFx:
                    speedMode = EnumType.EtherModeType.TenBaseT100BaseTX;
                    break;
                case NetworkInterfaceType.FastEthernetT:
                    speedMode = EnumType.EtherModeType.TenBaseT100BaseTX;
                    break;
                case NetworkInterfaceType.GigabitEthernet:
                    speedMode = EnumType.EtherModeType.TenBaseT100BaseTX1000BaseT;
                    break;
                default:
                    break;
            }

            return speedMode;
        }

        /// <summary>
        /// Reads the manifest from a conf folder beside the assembly's folder. For example, with
        /// the assembly in /app/bin the file read is /app/conf//PackageManifest.json, and
        /// ManifestVersion from that JSON is returned.
        /// </summary>
        private string GatewayNVersion()
        {
            var versionJson = File.ReadAllText(
                Path.GetFullPath(
                    Path.Combine(
                        Path.GetFullPath(
                            Path.Combine(AssemblyDirectory.ToString(), "..")), @"conf")) + "//PackageManifest.json");
            var result = JsonConvert.DeserializeObject<GatewayPackageVersions>(versionJson);

            return result.ManifestVersion;
        }

        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI whose path is percent-escaped, so it is unescaped (for
                // example %20 back to a space) before the file name is stripped to leave the
                // directory.
                UriBuilder uri = new UriBuilder(typeof(AgentInformationManager).GetTypeInfo().Assembly.CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }
        #endregion Helpers
    }
}
