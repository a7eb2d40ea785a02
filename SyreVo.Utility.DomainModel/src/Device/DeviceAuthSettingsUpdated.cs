/*
 * Data contract reporting whether an authentication-settings update changed at least one device.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Device {
    [DataContract(Name = "deviceAuthSettingsUpdated")]
    public class DeviceAuthSettingsUpdated {
        [DataMember(Name = "isAtLeastOneDeviceUpdated")]
        public bool IsAtLeastOneDeviceUpdated { get; set; }
    }
}
