namespace SyreVo.Utility.DomainModel.ReservedTasks
{
    public enum ReservedTaskJobType
    {
        AutoFirmwareUpgrade,
        AutoFirmwareUpgradePreprinting,
        FirmwareUpgrade,
        DeviceSendFile,
        DeviceSetting,
        RestartDevice
    }
}
