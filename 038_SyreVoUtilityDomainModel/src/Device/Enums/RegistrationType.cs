using OBROVIK.Utility.DomainModel.Attributes;

namespace SyreVo.Utility.DomainModel.Device.Enums
{
    public enum RegistrationType
    {
        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-GATEWAY")]
        Gateway = 0,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-OTHER")]
        Other = 1,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-UNKNOWN")]
        Unknown = -1,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-DEVICE")]
        Device = 2,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-DEVICEMONITOR")]
        DeviceMonitor = 3,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_TYPE-DEVICEMANAGED")]
        DeviceManaged = 4
    }
}
