/*
 * Holds one device's identity, address, firmware, connection settings, feature flags, status and
 * authentication mode as plain settable properties, with no checks.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>A device as discovery (SyreVo.Worker.Discovery) and the DORDALIX device list (SyreVo.Service.Gateway) build it before it is stored.</summary>
    public class DeviceModel
    {
        public string DeviceId { get; set; }

        public string SerialNumber { get; set; }

        public string MACAddress { get; set; }

        public string BrandName { get; set; }

        public string OemBrandName { get; set; }

        public string BaseModelName { get; set; }

        public string ModelName { get; set; }

        public string HostName { get; set; }

        public string IpAddress { get; set; }

        /// <summary>IpAddress as text that sorts like the address (IpHelper.GetSortableIp).</summary>
        public string SortableIpAddress { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public string TimeZone { get; set; }

        public string EquipmentId { get; set; }

        /// <summary>
        /// Several names of this enum share one value, so for example Version1_0 and
        /// Version_3_8_and_earlier compare equal.
        /// </summary>
        public DeviceAgentVersionSupport DeviceAgentVersion { get; set; }

        public DeviceFirmware Firmware { get; set; }

        public DeviceConnectionParams ConnParams { get; set; }

        public bool IsConnectedViaLocalDeviceAgent { get; set; }

        public bool IsDuplexSupported { get; set; }

        public bool IsColorSupported { get; set; }

        /// <summary>
        /// Defaults to Unknown (0) when unset; AuthenticationMode likewise defaults to None, also
        /// 0.
        /// </summary>
        public DeviceStatus Status { get; set; }

        /// <summary>
        /// Null when the speed was not set, unlike the bool flags, which default to false.
        /// </summary>
        public int? PrintSpeed { get; set; }

        public AuthenticateMode AuthenticationMode { get; set; }

        /// <summary>
        /// Nullable, so no quota and a quota of zero stay distinct.
        /// </summary>
        public long? DocumentBoxMaxQuota { get; set; }
    }
}
