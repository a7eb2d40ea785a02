/*
 * Tells whether a registration type is a device agent type; Device, DeviceManaged and
 * DeviceMonitor count, and a null nullable value never does.
 */
namespace SyreVo.Utility.DomainModel.Device.Enums
{
    public static class RegistrationTypeExtensions
    {
        public static bool IsDeviceAgent(this RegistrationType? type)
        {
            return type.HasValue && IsDeviceAgent(type.Value);
        }

        public static bool IsDeviceAgent(this RegistrationType type)
        {
            return type == RegistrationType.Device
                || type == RegistrationType.DeviceManaged
                || type == RegistrationType.DeviceMonitor;
        }
    }
}
