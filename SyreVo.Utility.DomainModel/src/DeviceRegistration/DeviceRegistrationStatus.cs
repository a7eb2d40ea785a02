/*
 * Reports whether a device is registered and, as a nullable value, with which registration type.
 */
using SyreVo.Utility.DomainModel.Device.Enums;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public class DeviceRegistrationStatus
    {
        public string DeviceId { get; set; }
        public bool IsRegistered { get; set; }
        public RegistrationType? RegistrationType { get; set; }
    }
}
