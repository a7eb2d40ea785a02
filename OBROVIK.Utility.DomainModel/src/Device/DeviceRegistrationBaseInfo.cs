/*
 * Registration data of a device: identity, naming, location, feature and app-limit values, time
 * zone, language, connection type and toner layout.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.Utility.DomainModel.Device
{
    public class DeviceRegistrationBaseInfo
    {
        public string SerialNumber { get; set; }

        public string DeviceId { get; set; }

        public string ModelName { get; set; }

        public string BaseModelName { get; set; }

        public string AssetNumber { get; set; }

        public string HostName { get; set; }

        public string MacAddress { get; set; }

        public string Description { get; set; }

        public string BrandName { get; set; }

        public string OemBrandName { get; set; }

        public string SysLocation { get; set; }

        public int? PrintSpeed { get; set; }

        public string EquipmentId { get; set; }

        /// <summary>
        /// These three flags are nullable here, unlike the plain bools on DeviceModel, so unknown
        /// is kept apart from false.
        /// </summary>
        public bool? IsColor { get; set; }

        public bool? IsSupportDuplex { get; set; }

        public bool? IsTdrsDevice { get; set; }

        public string PnpId { get; set; }

        public string TimeZone { get; set; }

        public string HyPasApiVersion { get; set; }

        /// <summary>
        /// The limits stay null when not set, so zero stays distinct from not set.
        /// </summary>
        public int? MaxHyPasApps { get; set; }

        public int? MaxHyPasAppsForMobile { get; set; }

        public string DisplayLanguage { get; set; }

        /// <summary>
        /// Unset values fall back to each enum's zero member: Direct for the connection type and
        /// SINGLE_K1 for the toner pattern.
        /// </summary>
        public ConnectionType GwConnectionType { get; set; }

        public DeviceTonerPattern TonerPattern { get; set; }
    }
}
