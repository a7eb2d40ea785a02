namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum ReservedOperationType
    {
        M_MODE_SETTING,
        FW_UPGRADE,
        DEVICE_SETTING,
        FW_UPGRADE_TA,
        RESTART,
        SEND_FILE
    }
}
