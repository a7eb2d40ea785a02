/*
 * Converts DeviceListEntry records into the domain's device types. ToDeviceModel builds a Device
 * from the entry's properties and uses two private mappers for the connection parameters and the
 * firmware versions. ConvertToGeneralDeviceProperties takes such a Device together with the same
 * entry. It copies several values already on the Device, such as AuthenticationMode, and reads
 * network, unit, memory, application and firmware data again from the entry. The only shared state
 * is the two read-only lookup dictionaries, so the methods can be called in any order. Two small
 * converters translate device and gateway connection enums.
 */
namespace SyreVo.Service.Gateway.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using Utility.DomainModel.Device.Enums;
    using OBROVIK.Utility.Common.Common;
    using OBROVIK.Utility.DomainModel.Device;
    using OBROVIK.Utility.DomainModel.Device.Enums;
    using OBROVIK.Utility.DomainModel.DeviceController.Enum;
    using OBROVIK.Utility.DomainModel.HyPASApplications;
    using OBROVIK.Utility.DomainModel.ImportKna;
    using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
    using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
    using Device = OBROVIK.Utility.DomainModel.Device.DeviceModel;
    using DefaultUnit = SyreVo.Utility.DomainModel.DeviceRegistration.DefaultUnit;

    /// <summary>
    /// Static class with no mutable state: every method builds new objects from its arguments and
    /// only reads the dictionaries below.
    /// </summary>
    internal static class DeviceModelConverter
    {
        /// <summary>
        /// Maps DisplayLanguage values to the names stored in the extraction result's
        /// DisplayLanguage. A language with no entry here leaves that property unset rather than
        /// failing, so a new enum member is reported only once it is added to this table.
        /// </summary>
        private static readonly Dictionary<DisplayLanguage, string> _languages = new Dictionary<DisplayLanguage, string>()
        {
            { DisplayLanguage.English, "English" },
            { DisplayLanguage.Russian, "Russian" },
            { DisplayLanguage.Dutch, "Dutch" },
            { DisplayLanguage.French, "French" },
            { DisplayLanguage.Spanish, "Spanish" },
            { DisplayLanguage.Hungarian, "Hungarian" },
            { DisplayLanguage.Italian, "Italian" },
            { DisplayLanguage.Danish, "Danish" },
            { DisplayLanguage.Swedish, "Swedish" },
            { DisplayLanguage.Norwegian, "Norwegian" },
            { DisplayLanguage.German, "German" },
            { DisplayLanguage.PortugueseBrazil, "Portuguese (Brazil)" },
            { DisplayLanguage.Japanese, "Japanese" },
            { DisplayLanguage.Romanian, "Romanian" },
            { DisplayLanguage.Thai, "Thai" },
            { DisplayLanguage.Greek, "Greek" },
            { DisplayLanguage.Polish, "Polish" },
            { DisplayLanguage.Turkish, "Turkish" },
            { DisplayLanguage.Hindi, "Hindi" },
            { DisplayLanguage.Portuguese, "Portuguese" },
            { DisplayLanguage.Finnish, "Finnish" },
            { DisplayLanguage.Lithuanian, "Lithuanian" },
            { DisplayLanguage.Czech, "Czech" },
            { DisplayLanguage.Korean, "Korean" },
            { DisplayLanguage.SimplifiedChinese, "Simplified Chinese" },
            { DisplayLanguage.TraditionalChinese, "Traditional Chinese" },
            { DisplayLanguage.Arabic, "Arabic" },
            { DisplayLanguage.Hebrew, "Hebrew" },
            { DisplayLanguage.Catalonian, "Catalonian(Catalan)" }
        };

        /// <summary>
        /// Translates each ApplicationCategoryType to the HyPASCategory of the same name. A
        /// category reported by a device that is not a key here is dropped from the application's
        /// Category list, never cast.
        /// </summary>
        private static readonly Dictionary<ApplicationCategoryType, HyPASCategory> _hyPasCategoryTypeMapping =
            new Dictionary<ApplicationCategoryType, HyPASCategory>()
            {
                { ApplicationCategoryType.Unknown, HyPASCategory.Unknown },
                { ApplicationCategoryType.Administration, HyPASCategory.Administration },
                { ApplicationCategoryType.Management, HyPASCategory.Management },
                { ApplicationCategoryType.Utility, HyPASCategory.Utility },
                { ApplicationCategoryType.Dispatcher, HyPASCategory.Dispatcher },
                { ApplicationCategoryType.Other, HyPASCategory.Other },
            };

        /// <summary>
        /// Builds a Device from one entry. AuthenticationMode is set after the initializer because
        /// it depends on ConnParams, which the initializer fills in. There are three cases. With no
        /// CommunicationSetting, ConnParams is null, the ?. yields null, which is not Unlocked, and
        /// the mode is Locked. With WSAuthenticationType Basic, the params hold Locked and the mode
        /// is Locked. Any other type gives Unlocked.
        /// </summary>
        public static Device ToDeviceModel(DeviceListEntry d)
        {
            // Status is always Normal here. IpAddress and HostName come only from the first
            // NetworkInformation entry, and an empty list or a missing IPV4 section leaves them
            // null. BrandName uses VendorName only for EngineAgent devices and a fixed brand
            // string otherwise. PrintSpeed takes the color speed when ColorSupport is On and the
            // black-and-white speed otherwise. A missing GatewayInformation is treated as the
            // enum's zero value instead of throwing.
            var device = new Device()
            {
                DeviceId = d.DeviceId,
                TimeZone = d.DeviceProperties.TimeZone.ToString(),
                IsConnectedViaLocalDeviceAgent =
                    (d.DeviceProperties.GatewayInformation?.GatewayConnectionType ?? 0) ==
                    GatewayConnectionType.EmbeddedDeviceAgent,
                Status = DeviceStatus.Normal,
                ModelName = d.DeviceProperties.ProductName.Name,
                BaseModelName = d.DeviceProperties.ProductName.AbsoluteName,
                SerialNumber = d.DeviceProperties.UniqueInformation.SerialNumber,
                MACAddress = d.DeviceProperties.UniqueInformation.MacAddress,
                Location = d.DeviceProperties.UniqueInformation.Location,
                IpAddress = d.DeviceProperties.NetworkInformation.FirstOrDefault()?.IPV4?.IPAddress,
                Description = d.DeviceProperties.UniqueInformation.Description,
                OemBrandName = d.DeviceProperties.VendorName,
                BrandName = d.DeviceProperties.DeviceType == DeviceType.EngineAgent
                    ? d.DeviceProperties.VendorName
                    : "Jalrovik",
                EquipmentId = d.DeviceProperties.UniqueInformation.EquipmentId,
                HostName = d.DeviceProperties.NetworkInformation.FirstOrDefault()?.HostName,
                IsColorSupported = d.DeviceProperties.DeviceCapability.ColorSupport == OnOffType.On,
                PrintSpeed = d.DeviceProperties.DeviceCapability.ColorSupport == OnOffType.On
                    ? d.DeviceProperties.DeviceCapability.PrintSpeedColor
                    : d.DeviceProperties.DeviceCapability.PrintSpeedBW,
                IsDuplexSupported = d.DeviceProperties.DeviceCapability.DuplexSupport == OnOffType.On,
                ConnParams = MapDORDALIXConnectionParamsToGW(d),
                Firmware = MapDORDALIXFirmwareToGW(d),
            };

            //// Authentication Mode
            device.AuthenticationMode = device.ConnParams?.AuthenticationType == AuthenticateModeValues.Unlocked
                ? AuthenticateMode.Unlocked
                : AuthenticateMode.Locked;
            // IPAddress.TryParse returns false for null or malformed text. A device without an
            // IPv4 address, or with an unparsable one, therefore gets a null SortableIpAddress
            // instead of an exception. Only a successfully parsed address reaches GetSortableIp,
            // and its result is stored as a string.
            device.SortableIpAddress = IPAddress.TryParse(device.IpAddress, out var parsedIpAddress)
                ? OBROVIK.Utility.Common.Common.IpHelper.GetSortableIp(parsedIpAddress).ToString()
                : null;

            return device;
        }

        /// <summary>
        /// Combines values already computed on dev with further sections read from deviceInfo.
        /// Firmware is built again from deviceInfo rather than reused from dev.Firmware, so the
        /// result holds its own instance. ImportStatus is always Finished and PanelMessages always
        /// starts as an empty list. Any section of the entry that is null leaves the matching
        /// result properties at their defaults.
        /// </summary>
        public static GeneralDeviceExtractionProperties ConvertToGeneralDeviceProperties(OBROVIK.Utility.DomainModel.Device.DeviceModel dev, DeviceListEntry deviceInfo)
        {
            GeneralDeviceExtractionProperties result = new GeneralDeviceExtractionProperties();
            result.PrintSpeed = dev.PrintSpeed;
            result.SysLocation = dev.Location;
            result.TimeZone = dev.TimeZone;
            result.AssetNumber = deviceInfo.DeviceProperties.UniqueInformation.AssetNumber;
            result.EquipmentId = dev.EquipmentId;
            result.DeviceStatus = dev.Status;
            result.HostName = dev.HostName;
            result.DocumentBoxMaxQuota = dev.DocumentBoxMaxQuota;

            // TdrsDevice counts as true only when it is On; any other value gives false.
            result.IsTdrsDevice = deviceInfo.DeviceProperties.DeviceCapability.TdrsDevice == OnOffType.On;
            result.PnpId = deviceInfo.DeviceProperties.UniqueInformation.PnpId;
            result.ImportStatus = Status.Finished;
            result.AuthenticationMode = dev.AuthenticationMode;
            result.Firmware = MapDORDALIXFirmwareToGW(deviceInfo);
            result.PanelMessages = new List<string>();

            // Both checks are needed. HasValue guards the nullable, and ContainsKey avoids a
            // KeyNotFoundException for a language with no name in the table. If either fails,
            // DisplayLanguage stays unset.
            if (deviceInfo.DeviceProperties.DisplayLanguage.HasValue &&
                _languages.ContainsKey(deviceInfo.DeviceProperties.DisplayLanguage.Value))
            {
                result.DisplayLanguage = _languages[deviceInfo.DeviceProperties.DisplayLanguage.Value];
            }

            // Only the first network entry is converted, the same one ToDeviceModel reads. With no
            // entries, NetworkInfo stays unset.
            var netInfo = deviceInfo.DeviceProperties.NetworkInformation.FirstOrDefault();

            if (netInfo != null)
            {
                result.NetworkInfo = new NetworkInfo();
                // EtherMode and NetworkInterfaceType are copied only when present. EtherMode is
                // cast to EthernetModeType by its numeric value, and the interface type is stored
                // as a plain integer.
                if (netInfo.EtherMode != null) result.NetworkInfo.EthernetMode = (EthernetModeType?)netInfo.EtherMode;
                result.NetworkInfo.HostName = netInfo.HostName;
                if (netInfo.NetworkInterfaceType != null) result.NetworkInfo.NetworkInterfaceType = (int)netInfo.NetworkInterfaceType;

                // IPV4 and IPV6 are handled independently, so a device can report either, both or
                // neither.
                if (netInfo.IPV4 != null)
                {
                    // IsUsed is set to true just because the IPV4 section exists. Each OnOffType
                    // flag becomes a boolean where only On counts as true.
                    result.NetworkInfo.IpV4 = new IpV4Info()
                    {
                        IpAddress = netInfo.IPV4.IPAddress,
                        Dhcp = netInfo.IPV4.DHCP == OnOffType.On,
                        AutoIp = netInfo.IPV4.AutoIp == OnOffType.On,
                        SubnetMask = netInfo.IPV4.SubNetMask,
                        DefaultGateway = netInfo.IPV4.DefaultGateway,
                        DomainName = netInfo.IPV4.DomainName,
                        PrimaryDnsServer = netInfo.IPV4.PrimaryDNSServer,
                        SecondaryDnsServer = netInfo.IPV4.SecondaryDNSServer,
                        IsUsed = true
                    };
                }

                if (netInfo.IPV6 != null)
                {
                    // Same pattern for IPv6, carrying the stateful, manual, stateless and
                    // link-local addresses together with the prefix lengths of the first three. RA
                    // and DHCP are true only when On.
                    result.NetworkInfo.IpV6 = new IpV6Info()
                    {
                        StatefulIpAddress = netInfo.IPV6.StatefulIPAddress,
                        StatefulIpAddressPrefixLength = netInfo.IPV6.StatefulIPAddressPrefixLength,
                        Dhcp = netInfo.IPV6.DHCP == OnOffType.On,
                        ManualIpAddress = netInfo.IPV6.ManualIPAddress,
                        ManualIpAddressPrefixLength = netInfo.IPV6.ManualIPAddressPrefixLength,
                        DefaultGateway = netInfo.IPV6.DefaultGateway,
                        DomainName = netInfo.IPV6.DomainName,
                        PrimaryDnsServer = netInfo.IPV6.PrimaryDNSServer,
                        SecondaryDnsServer = netInfo.IPV6.SecondaryDNSServer,
                        IsUsed = true,
                        Ra = netInfo.IPV6.RA == OnOffType.On,
                        LinkLocalIpAddress = netInfo.IPV6.LinkLocalIPAddress,
                        StatelessIpAddress = netInfo.IPV6.StatelessIPAddress,
                        StatelessIpAddressPrefixLength = netInfo.IPV6.StatelessIPAddressPrefixLength,
                    };
                }
            }

            // Everything below needs UnitConfiguration. When it is null, applications, default
            // units, USB devices, Units and Memory all stay unset.
            if (deviceInfo.DeviceProperties.UnitConfiguration != null)
            {
                if (deviceInfo.DeviceProperties.UnitConfiguration.FunctionalityInformation != null &&
                    deviceInfo.DeviceProperties.UnitConfiguration.FunctionalityInformation.Count() > 0)
                {
                    // Only the first functionality entry is read, and any later entries are
                    // ignored. The Count() check above guarantees the sequence is not empty.
                    var functionalityInfo = deviceInfo.DeviceProperties.UnitConfiguration.FunctionalityInformation.FirstOrDefault();

                    // The maximum application counts are assigned only when the device reports
                    // them. Otherwise they keep their default values.
                    if (functionalityInfo.MAXHyPASApplicationNumber.HasValue)
                    {
                        result.MaxHyPasApps = functionalityInfo.MAXHyPASApplicationNumber.Value;
                    }

                    if (functionalityInfo.MaxHYPASAppNumberMobile.HasValue)
                    {
                        result.MaxHyPasAppsForMobile = functionalityInfo.MaxHYPASAppNumberMobile.Value;
                    }

                    result.HyPasApiVersion = functionalityInfo.HyPASEmbededAPIVersion;

                    // FieryInfo is created only when the option section is present, and then
                    // carries just the two names.
                    if (functionalityInfo.FieryOptionInformation != null)
                    {
                        result.FieryInfo = new FieryOptionInfo
                        {
                            AbsoluteName = functionalityInfo.FieryOptionInformation.AbsoluteName,
                            Name = functionalityInfo.FieryOptionInformation.Name,
                        };
                    }

                    if (functionalityInfo.PolicyManagerInformation != null)
                    {
                        // Each policy manager type is cast to its integer value. Array.ConvertAll
                        // over ToArray keeps the device's order.
                        result.SupportedPolicyManagerFunctions = Array.ConvertAll(functionalityInfo.PolicyManagerInformation.PolicyManagerInformationType.ToArray(), value => (int)value).ToList();
                    }

                    // Emulations are copied only when the list is non-empty, so an empty list
                    // leaves EmulationInfos unset rather than set to an empty list.
                    if (functionalityInfo.EmulationInformation != null && functionalityInfo.EmulationInformation.Count() > 0)
                    {
                        result.EmulationInfos = functionalityInfo.EmulationInformation.Select(x => new OBROVIK.Utility.DomainModel.Device.EmulationInfo()
                        {
                            Name = x.Name,
                            EmulationNumber = x.EmulationNumber
                        }).ToList();
                    }

                    if (functionalityInfo.RemoteMaintenanceInformation != null)
                    {
                        // Remote maintenance features are stored as integers in reported order,
                        // like the policy manager types.
                        result.SupportedRemoteMaintenanceFeatures = Array.ConvertAll(functionalityInfo.RemoteMaintenanceInformation.SupportedFeature.ToArray(), value => (int)value).ToList();
                    }

                    if (functionalityInfo.OptionSerialNumberInformation != null && functionalityInfo.OptionSerialNumberInformation.Count() > 0)
                    {
                        // OptionDeviceType is kept as its integer value alongside each option's
                        // serial number.
                        result.OptionSerialNumberInfo = functionalityInfo.OptionSerialNumberInformation.Select(x => new OBROVIK.Utility.DomainModel.Device.OptionSnInfo()
                        {
                            SerialNumber = x.SerialNumber,
                            Type = (int)x.OptionDeviceType
                        }).ToList();
                    }

                    // Applications are converted only when at least one is reported; otherwise
                    // HyPasApplications stays unset.
                    if (functionalityInfo.HYPASApplicationInformation != null && functionalityInfo.HYPASApplicationInformation.Count() > 0)
                    {
                        // One HyPASApplication is built per reported application, in device order.
                        var appsList = new List<HyPASApplication>();

                        foreach (var appInfo in functionalityInfo.HYPASApplicationInformation)
                        {
                            var app = new HyPASApplication()
                            {
                                Name = appInfo.Name,
                                Manufacturer = appInfo.Manufacturer,
                                Version = appInfo.Version,
                            };

                            // Optional fields are assigned only when present and otherwise keep
                            // their defaults. ProgramType and Status are cast to the domain enums
                            // by numeric value.
                            if (appInfo.ProgramType.HasValue) app.Type = (HyPASProgramType)appInfo.ProgramType.Value;
                            if (appInfo.ApplicationState.HasValue) app.StateType = appInfo.ApplicationState.Value;
                            if (appInfo.LicenseType.HasValue) app.LicenseType = appInfo.LicenseType.Value;
                            app.Status = (HyPASStatus)appInfo.Status;
                            app.Id = appInfo.ApplicationNumber;

                            // IsActivationKeyRequired is true only for IsRequired, and
                            // TrialLicenseCanBeEnabled only for True. When the device omits either
                            // value, the property is not touched.
                            if (appInfo.ActivationKeyRequired.HasValue) app.IsActivationKeyRequired = appInfo.ActivationKeyRequired == ActivationKeyRequiredType.IsRequired;
                            if (appInfo.TrialLicenseEnabled.HasValue) app.TrialLicenseCanBeEnabled = appInfo.TrialLicenseEnabled == TrialLicenseEnabledType.True;
                            if (appInfo.RemainingTrialCounts.HasValue) app.RemainingTrialCounts = appInfo.RemainingTrialCounts.Value;

                            // Each application carries the id of the Device passed in, not a value
                            // read from the entry.
                            app.DeviceId = dev.DeviceId;

                            // Categories are filtered through the mapping table before
                            // translation. For example, an application reporting Utility plus a
                            // category that has no key in the table ends up with a list holding
                            // only HyPASCategory.Utility.
                            app.Category = appInfo
                                .ApplicationCategory
                                .Where(c => _hyPasCategoryTypeMapping.ContainsKey(c))
                                .Select(p => _hyPasCategoryTypeMapping[p])
                                .ToList();

                            appsList.Add(app);
                        }

                        result.HyPasApplications = appsList;
                    }
                }

                if (deviceInfo.DeviceProperties.UnitConfiguration.DefaultUnitInformation != null &&
                    deviceInfo.DeviceProperties.UnitConfiguration.DefaultUnitInformation.Count() > 0)
                {
                    // DefaultUnit here is the registration model's type, aliased at the top of the
                    // file. Each entry keeps its type and serial number.
                    result.DefaultUnits = deviceInfo.DeviceProperties.UnitConfiguration.DefaultUnitInformation.Select(
                        x => new DefaultUnit() { DefaultUnitType = x.Type, SerialNumber = x.SerialNumber }).ToList();
                }

                if (deviceInfo.DeviceProperties.UnitConfiguration.USBDeviceInformation != null &&
                    deviceInfo.DeviceProperties.UnitConfiguration.USBDeviceInformation.Count() > 0)
                {
                    // USB device kinds are stored as integers, and only when the list is
                    // non-empty.
                    result.UsbDevicesInfo = Array.ConvertAll(deviceInfo.DeviceProperties.UnitConfiguration.USBDeviceInformation.ToArray(), value => (int)value).ToList();
                }

                // Units is built in a fixed order: input units, then output options, then
                // scanners. It is assigned even when all three sections are null, so it is an
                // empty list rather than unset whenever UnitConfiguration exists.
                var devOptions = new List<DeviceOptionUnit>();

                if (deviceInfo.DeviceProperties.UnitConfiguration.InputInformation != null)
                {
                    foreach (var inputInfo in deviceInfo.DeviceProperties.UnitConfiguration.InputInformation)
                    {
                        devOptions.Add(new DeviceOptionUnit()
                        {
                            Name = inputInfo.Name,
                            Category = inputInfo.AbsoluteName,
                            MaxCapacity = inputInfo.MaxCapacity,
                            Type = OptionUnitType.Input
                        });
                    }
                }

                // Output options report no capacity, so MaxCapacity is left at its default for
                // them.
                if (deviceInfo.DeviceProperties.UnitConfiguration.OutputOptionInformation != null)
                {
                    foreach (var inputInfo in deviceInfo.DeviceProperties.UnitConfiguration.OutputOptionInformation)
                    {
                        devOptions.Add(new DeviceOptionUnit()
                        {
                            Name = inputInfo.Name,
                            Category = inputInfo.AbsoluteName,
                            Type = OptionUnitType.Output
                        });
                    }
                }

                // Scanner entries are stored with their MaxCapacity, like input units.
                if (deviceInfo.DeviceProperties.UnitConfiguration.ScannerInformation != null)
                {
                    foreach (var inputInfo in deviceInfo.DeviceProperties.UnitConfiguration.ScannerInformation)
                    {
                        devOptions.Add(new DeviceOptionUnit()
                        {
                            Name = inputInfo.Name,
                            Category = inputInfo.AbsoluteName,
                            MaxCapacity = inputInfo.MaxCapacity,
                            Type = OptionUnitType.Scanner
                        });
                    }
                }

                result.Units = devOptions;

                if (deviceInfo.DeviceProperties.UnitConfiguration.MemoryDeviceInformation != null)
                {
                    // A single DeviceMemory collects all memory entries. Each entry overwrites the
                    // fields for its type, so when a type repeats, the last entry wins. Types
                    // other than the five handled are ignored.
                    var deviceMemoryInfo = new DeviceMemory();

                    foreach (var memoryInfo in deviceInfo.DeviceProperties.UnitConfiguration.MemoryDeviceInformation)
                    {
                        // Example: a RAM entry with MaxSize 512, UsedSize 100 and WriteProtect On
                        // yields RamDiskCapacity 512, RamDiskUsedSize 100, RamDiskWriteProtect
                        // true and RamDisk true. Only the RAM branch sets a presence flag.
                        if (memoryInfo.Type == MemoryDeviceType.RAM)
                        {
                            deviceMemoryInfo.RamDiskCapacity = memoryInfo.MaxSize;
                            deviceMemoryInfo.RamDiskUsedSize = memoryInfo.UsedSize;
                            deviceMemoryInfo.RamDiskWriteProtect = memoryInfo.WriteProtect == OnOffType.On;
                            deviceMemoryInfo.RamDisk = true;
                        }
                        else if (memoryInfo.Type == MemoryDeviceType.HDD)
                        {
                            deviceMemoryInfo.HddCapacity = memoryInfo.MaxSize;
                            deviceMemoryInfo.HddUsedSize = memoryInfo.UsedSize;
                            deviceMemoryInfo.HddWriteProtect = memoryInfo.WriteProtect == OnOffType.On;
                        }
                        else if (memoryInfo.Type == MemoryDeviceType.USB)
                        {
                            deviceMemoryInfo.UsbCapacity = memoryInfo.MaxSize;
                            deviceMemoryInfo.UsbUsedSize = memoryInfo.UsedSize;
                            deviceMemoryInfo.UsbWriteProtect = memoryInfo.WriteProtect == OnOffType.On;
                        }
                        else if (memoryInfo.Type == MemoryDeviceType.eMMC)
                        {
                            deviceMemoryInfo.SsdCapacity = memoryInfo.MaxSize;
                            deviceMemoryInfo.SsdUsedSize = memoryInfo.UsedSize;
                            deviceMemoryInfo.SsdWriteProtect = memoryInfo.WriteProtect == OnOffType.On;
                        }
                        else if (memoryInfo.Type == MemoryDeviceType.SDCard)
                        {
                            deviceMemoryInfo.SdCardCapacity = memoryInfo.MaxSize;
                            deviceMemoryInfo.SdCardUsedSize = memoryInfo.UsedSize;
                            deviceMemoryInfo.SdCardWriteProtect = memoryInfo.WriteProtect == OnOffType.On;
                        }
                    }

                    // Memory is set whenever the list exists. If the list is empty, the object
                    // keeps all default values.
                    result.Memory = deviceMemoryInfo;
                }
            }

            return result;
        }

        /// <summary>
        /// MFP and Printer map to Standard and EngineAgent to Option. Every other device type,
        /// including any added later, maps to Unknown.
        /// </summary>
        public static SyreVo.Utility.DomainModel.Device.Enums.RegistrationType ConvertToRegistrationType(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.MFP:
                case DeviceType.Printer:
                    {
                        return Utility.DomainModel.Device.Enums.RegistrationType.Standard;
                    }

                case DeviceType.EngineAgent:
                    {
                        return Utility.DomainModel.Device.Enums.RegistrationType.Option;
                    }

                default:
                    {
                        return Utility.DomainModel.Device.Enums.RegistrationType.Unknown;
                    }
            }
        }

        /// <summary>
        /// A null input becomes the enum's zero value through GetValueOrDefault. The result is then
        /// cast by number, so it depends on both enums using matching numeric values; a number with
        /// no named counterpart is kept as a bare value.
        /// </summary>
        public static OBROVIK.Utility.DomainModel.Device.Enums.ConnectionType ConvertToConnectionType(GatewayConnectionType? gwConnectionType)
        {
            return (OBROVIK.Utility.DomainModel.Device.Enums.ConnectionType)gwConnectionType.GetValueOrDefault();
        }

        /// <summary>
        /// Returns null when the entry has no communication setting. ToDeviceModel handles that
        /// through its null-conditional AuthenticationType check.
        /// </summary>
        private static DeviceConnectionParams MapDORDALIXConnectionParamsToGW(DeviceListEntry device)
        {
            var comSetting = device.DeviceConfiguration.CommunicationSetting;

            if (comSetting is null)
            {
                return null;
            }

            // SNMP mode defaults to v1/v2c when unset, giving IsUseSnmpv1v2 true and IsUseSnmpv3
            // false; SNMPv3 gives the reverse, and the two flags are never both true. The auth
            // method is MD5 when unset or MD5, and SHA1 for any other value. Privacy is AES only
            // for AES and DES otherwise. Basic web-service authentication becomes Locked and any
            // other type Unlocked. IsLocalDeviceAgent uses the same test as ToDeviceModel.
            return new DeviceConnectionParams()
            {
                TcpPort = comSetting.PrintPort,
                SnmpRetries = comSetting.SNMPRetries,
                SnmpTimeout = comSetting.SNMPTimeout,
                ReadCommunity = comSetting.SNMPReadCommunity,
                WriteCommunity = comSetting.SNMPWriteCommunity,
                LoginUserName = comSetting.WSUserName,
                LoginPassword = comSetting.WSPassword,
                SnmpV3Authentycation = comSetting.SNMPAuthentication == OnOffType.On,
                SnmpV3AuthentycationMethod = comSetting.SNMPAuthenticationType == null ||
                                             comSetting.SNMPAuthenticationType == SNMPAuthenticationType.MD5 ?
                                             AuthProtocol.MD5 : AuthProtocol.SHA1,
                AuthenticationType = comSetting.WSAuthenticationType == Utility.DomainModel.Device.TMMSHttpInterface.Enum.WSAuthenticationType.Basic ?
                     AuthenticateModeValues.Locked : AuthenticateModeValues.Unlocked,
                IsUseSSL = comSetting.WSUseSSL == OnOffType.On,
                IsUseSnmpv1v2 = (comSetting.SNMPProtocolModeType ?? SNMPProtocolModeType.SNMPv1v2c) == SNMPProtocolModeType.SNMPv1v2c,
                IsUseSnmpv3 = (comSetting.SNMPProtocolModeType ?? SNMPProtocolModeType.SNMPv1v2c) == SNMPProtocolModeType.SNMPv3,
                SnmpV3IsEncryption = comSetting.SNMPPrivacy == OnOffType.On,
                SnmpV3EncryptionType = comSetting.SNMPPrivacyType == SNMPPrivacyType.AES ?
                                       PrivProtocol.AES : PrivProtocol.DES,
                SnmpV3Password = comSetting.SNMPPassword,
                SnmpV3UserName = comSetting.SNMPUsername,
                IsLocalDeviceAgent = (device.DeviceProperties.GatewayInformation?.GatewayConnectionType ?? 0) ==
                    GatewayConnectionType.EmbeddedDeviceAgent
            };
        }

        /// <summary>
        /// Returns null when the entry has no VersionInformation; an empty list still yields an
        /// empty DeviceFirmware. Each entry's type selects one target field, and unmatched types
        /// are skipped. A repeated type overwrites the earlier value: two System entries with "2.0"
        /// then "2.1" leave SystemFirmware at "2.1".
        /// </summary>
        private static DeviceFirmware MapDORDALIXFirmwareToGW(DeviceListEntry device)
        {
            DeviceFirmware df = null;

            if (device.DeviceProperties.VersionInformation != null)
            {
                df = new DeviceFirmware();

                foreach (var vi in device.DeviceProperties.VersionInformation)
                {
                    if (vi.VersionInformationType == VersionInformationType.Package)
                    {
                        df.PackageVersionInfo = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.System)
                    {
                        df.SystemFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Engine)
                    {
                        df.EngineFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Panel)
                    {
                        df.PanelFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Scanner)
                    {
                        df.ScannerFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.HighVoltage)
                    {
                        df.HighVoltFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Motor)
                    {
                        df.MotorFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Sleep)
                    {
                        df.SleepFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.FinisherForJM1000)
                    {
                        df.Finisher1000Firmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Finisher3000MainFrame)
                    {
                        df.Finisher3000MainframeFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Finisher3000Middle)
                    {
                        df.Finisher3000MiddleFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Mailbox)
                    {
                        df.Mailbox3000Firmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.FeederForJM500)
                    {
                        df.Feeder500Firmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Feeder3000)
                    {
                        df.Feeder3000Firmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Document)
                    {
                        df.DocumentProcessorFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.DuplexDocument)
                    {
                        df.DuplexDocumentProcessor = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.FaxPort1)
                    {
                        df.FaxFirmwarePort1 = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.FaxPort2)
                    {
                        df.FaxFirmwarePort2 = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.OptionalLanguage)
                    {
                        df.OptionalLanguagesFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.PanelDictionary)
                    {
                        df.PanelDictionaryFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Browser)
                    {
                        df.BrowserFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.ColorTable1ForPrint)
                    {
                        // The two print color tables go to ColorFirmware1 and ColorFirmware2,
                        // while the copy tables below have their own fields.
                        df.ColorFirmware1 = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.ColorTable2ForPrint)
                    {
                        df.ColorFirmware2 = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.ColorTable1ForCopy)
                    {
                        df.ColorTable1ForCopyFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.ColorTable2ForCopy)
                    {
                        df.ColorTable2ForCopyFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.OptionalCassette2)
                    {
                        df.OptionalCassette2Firmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.OptionalCassette3)
                    {
                        df.OptionalCassette3Firmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.OptionalCassette4)
                    {
                        df.OptionalCassette4Firmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Ocr)
                    {
                        df.OCRFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Network)
                    {
                        // The Network version is stored as NicFirmware.
                        df.NicFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.FaxSystem)
                    {
                        df.FaxSystemFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.Ecm)
                    {
                        df.ECMFirmware = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.ProductLinePlatform)
                    {
                        // The platform and application version types from here on map to fields
                        // that share their names.
                        df.ProductLinePlatform = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.ExtensionServicePlatform)
                    {
                        df.ExtensionServicePlatform = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.CommonBasicApp)
                    {
                        df.CommonBasicApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.SystemSettingApp)
                    {
                        df.SystemSettingApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.MaintenaceApp)
                    {
                        df.MaintenaceApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.CopyApp)
                    {
                        df.CopyApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.PrintApp)
                    {
                        df.PrintApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.SendApp)
                    {
                        df.SendApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.BoxApp)
                    {
                        df.BoxApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.FaxApp)
                    {
                        df.FaxApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.WebPageApp)
                    {
                        df.WebPageApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.AUTHApp)
                    {
                        df.AUTHApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.PanelControlSystemApp)
                    {
                        df.PanelControlSystemApp = vi.Version;
                    }
                    else if (vi.VersionInformationType == VersionInformationType.ServiceCooperationApp)
                    {
                        df.ServiceCooperationApp = vi.Version;
                    }
                }
            }

            // The null-versus-empty difference reaches callers: Device.Firmware and the extraction
            // result's Firmware are null only when no version list was sent.
            return df;
        }
    }
}
