/*
 * Pairs a device ID with the level of device agent version support recorded for it.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public class DeviceAgentVersion
    {
        public string DeviceId { get; set; }
        public DeviceAgentVersionSupport DeviceAgentVersionSupport { get; set; }
    }
}
