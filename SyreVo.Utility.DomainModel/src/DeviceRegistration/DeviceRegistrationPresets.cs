/*
 * Bundles the preset connection mode choices and preset proxy settings into one data contract,
 * whose attribute names set the serialized field names.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    [DataContract(Name = "deviceRegistrationPresets")]
    public class DeviceRegistrationPresets
    {
        [DataMember(Name = "connectionMode")]
        public DeviceConnectionModeSettings ConnectionMode { get; set; }

        [DataMember(Name = "presetProxySettings")]
        public ProxySettings PresetProxySettings { get; set; }
    }
}
