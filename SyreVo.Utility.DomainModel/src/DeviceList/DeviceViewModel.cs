/*
 * Holds one device row of a device list as a data contract, serialized under the lower-camel-case
 * names in its DataMember attributes rather than the C# property names. Fixed columns are plain
 * properties, while extra columns travel in a dictionary keyed by column enum.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceList
{
    [DataContract(Name = "deviceViewModel")]
    public class DeviceViewModel
    {
        /// <summary>
        /// Starts OptionalValues as an empty dictionary so callers can add column values without
        /// first checking for null, though the public setter can still replace or clear it.
        /// </summary>
        public DeviceViewModel()
        {
            OptionalValues = new Dictionary<Enums.OptionalColumn, object>();
        }

        [DataMember(Name = "deviceId")]
        public string DeviceId { get; set; }

        [DataMember(Name = "connectionStatus")]
        public Device.Enums.ConnectionStatus ConnectionStatus { get; set; }

        [DataMember(Name = "modelName")]
        public string ModelName { get; set; }

        [DataMember(Name = "vendorName")]
        public string VendorName { get; set; }

        [DataMember(Name = "ipAddress")]
        public string IpAddress { get; set; }

        [DataMember(Name = "hostName")]
        public string HostName { get; set; }

        [DataMember(Name = "serialNumber")]
        public string SerialNumber { get; set; }

        [DataMember(Name = "registrationStatus")]
        public Enums.RegistrationStatus RegistrationStatus { get; set; }

        [DataMember(Name = "groupName")]
        public string GroupName { get; set; }

        [DataMember(Name = "registrationType")]
        public Device.Enums.RegistrationType RegistrationType { get; set; }

        [DataMember(Name = "connectionType")]
        public ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// Values are typed as object, so the runtime type of each entry depends entirely on what
        /// the caller stores for that column.
        /// </summary>
        [DataMember(Name = "optionalValues")]
        public IDictionary<Enums.OptionalColumn, object> OptionalValues { get; set; }

        [DataMember(Name = "isLocalDeviceAgent")]
        public bool IsLocalDeviceAgent { get; set; }

        [DataMember(Name = "deviceAgentVersion")]
        public DeviceAgentVersionSupport DeviceAgentVersion { get; set; }
    }
}
