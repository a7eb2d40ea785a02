namespace SyreVo.Utility.DomainModel.ReservedTasks
{
    public enum ReservedTaskType
    {
        AutoFirmwareUpgrade,
        FirmwareUpgrade,
        DeviceRestart,
        DeviceSetting,
        DeviceSendFile
    }
}
