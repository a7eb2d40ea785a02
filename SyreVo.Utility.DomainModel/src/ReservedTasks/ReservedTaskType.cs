/*
 * Five task kinds valued 0 to 4, in a different order from ReservedTaskJobType, so DeviceRestart
 * is 2 here but 5 there.
 */
namespace SyreVo.Utility.DomainModel.ReservedTasks
{
    public enum ReservedTaskType
    {
        AutoFirmwareUpgrade,
        FirmwareUpgrade,
        DeviceRestart,
        DeviceSetting,
        DeviceSendFile,
        FwUpdate = FirmwareUpgrade,
        Configurations = DeviceSetting,
        Sync = AutoFirmwareUpgrade,
        Clone = DeviceRestart,
        Import = DeviceSendFile
    }
}
