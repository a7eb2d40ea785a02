/*
 * Carries one row of a device list: identity, network addresses, registration state and type,
 * agent details and extra column values. It is a plain data holder with no logic. Only the
 * optional-values dictionary is created up front, so callers can add entries for optional columns
 * without a null check.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceList.Enums;

namespace SyreVo.Utility.DomainModel.DeviceList
{
    public class DeviceListItemModel
    {
        public DeviceListItemModel()
        {
            this.OptionalValues = new Dictionary<OptionalColumn, object>();
        }

        public string DeviceId { get; set; }
        public ConnectionStatus ConnectionStatus { get; set; }

        public string ModelName { get; set; }
        public string VendorName { get; set; }
        public string IpAddress { get; set; }
        public string HostName { get; set; }
        public string SerialNumber { get; set; }
        public RegistrationStatus RegistrationStatus { get; set; }
        public string GroupName { get; set; }
        public RegistrationType RegistrationType { get; set; }
        public OBROVIK.Utility.DomainModel.Device.Enums.ConnectionType ConnectionType { get; set; }
        /// <summary>
        /// Values are typed as object, so readers must cast each one to its column's type; the
        /// public setter can still replace the dictionary, including with null.
        /// </summary>
        public IDictionary<OptionalColumn, object> OptionalValues { get; set; }
        public bool IsLocalDeviceAgent { get; set; }
        public DeviceAgentVersionSupport DeviceAgentVersion { get; set; }
        public bool IsSinglePoint { get; set; }
        /// <summary>
        /// Nullable, so null means no WSD connection value has been set for this device.
        /// </summary>
        public WsdConnection? WsdConnection { get; set; }
        public string RegistrationError { get; set; }
        public bool IsCompetitor { get; set; }
    }
}
