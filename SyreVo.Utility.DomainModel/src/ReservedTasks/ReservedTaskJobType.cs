/*
 * Six job kinds valued 0 to 5, plus three aliases; for example, DeviceRestart equals
 * RestartDevice, both 5.
 */
namespace SyreVo.Utility.DomainModel.ReservedTasks
{
    public enum ReservedTaskJobType
    {
        AutoFirmwareUpgrade,
        AutoFirmwareUpgradePreprinting,
        FirmwareUpgrade,
        DeviceSendFile,
        DeviceSetting,
        RestartDevice,
        AutoFirmwareUpgradePreprint = AutoFirmwareUpgradePreprinting,
        DeviceRestart = RestartDevice,
        DeviceSettings = DeviceSetting,
    }
}
