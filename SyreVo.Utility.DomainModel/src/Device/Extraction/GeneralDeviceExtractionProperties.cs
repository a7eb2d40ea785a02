/*
 * Carries the general property set stored with one device, as settable properties with no
 * behaviour of its own. Many members match DeviceRegistrationData, such as Firmware, NetworkInfo,
 * Memory, FieryInfo, DefaultUnits and OptionSerialNumberInfo. Some list names differ:
 * EmulationInfos here, EmulationInfo there.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.HyPASApplications;
using OBROVIK.Utility.DomainModel.ImportKna;
using SyreVo.Utility.DomainModel.DeviceRegistration;

namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>
    /// The general properties read from a device (or taken from the DORDALIX device list) that are stored with it.
    /// In this assembly (namespace as its callers name it) because it carries HyPASApplication and DefaultUnit, which live here.
    /// </summary>
    public class GeneralDeviceExtractionProperties
    {
        /// <summary>
        /// Nullable, so an absent speed stays distinct from 0.
        /// </summary>
        public int? PrintSpeed { get; set; }

        public DeviceCapability Capability { get; set; }

        public string SysLocation { get; set; }

        public string TimeZone { get; set; }

        public string AssetNumber { get; set; }

        public string EquipmentId { get; set; }

        public DeviceStatus DeviceStatus { get; set; }

        public string HostName { get; set; }

        /// <summary>
        /// Nullable like PrintSpeed, so no quota stays distinct from a quota of 0.
        /// </summary>
        public long? DocumentBoxMaxQuota { get; set; }

        public bool IsTdrsDevice { get; set; }

        public string PnpId { get; set; }

        public Status ImportStatus { get; set; }

        public AuthenticateMode AuthenticationMode { get; set; }

        public DeviceFirmware Firmware { get; set; }

        /// <summary>
        /// None of the lists are initialised, so each is null until assigned and must be checked
        /// before iterating.
        /// </summary>
        public List<string> PanelMessages { get; set; }

        public string DisplayLanguage { get; set; }

        public NetworkInfo NetworkInfo { get; set; }

        /// <summary>
        /// Plain int, unlike PrintSpeed, so an unset value reads as 0 rather than absent.
        /// </summary>
        public int MaxHyPasApps { get; set; }

        public int MaxHyPasAppsForMobile { get; set; }

        public string HyPasApiVersion { get; set; }

        public FieryOptionInfo FieryInfo { get; set; }

        /// <summary>
        /// This and the other int lists hold raw numbers, not an enum type.
        /// </summary>
        public List<int> SupportedPolicyManagerFunctions { get; set; }

        public List<EmulationInfo> EmulationInfos { get; set; }

        public List<int> SupportedRemoteMaintenanceFeatures { get; set; }

        public List<OptionSnInfo> OptionSerialNumberInfo { get; set; }

        public List<HyPASApplication> HyPasApplications { get; set; }

        public List<DefaultUnit> DefaultUnits { get; set; }

        public List<int> UsbDevicesInfo { get; set; }

        public List<DeviceOptionUnit> Units { get; set; }

        public DeviceMemory Memory { get; set; }
    }
}
