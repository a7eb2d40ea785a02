/*
 * Names six operation kinds valued 0 to 5. The later members are aliases for five of them, and
 * M_MODE_SETTING (0) has none.
 */
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum ReservedOperationType
    {
        M_MODE_SETTING,
        FW_UPGRADE,
        DEVICE_SETTING,
        FW_UPGRADE_TA,
        RESTART,
        SEND_FILE,
        FwUpgrade = FW_UPGRADE,
        DeviceSetting = DEVICE_SETTING,
        FwUpgradeTa = FW_UPGRADE_TA,
        Restart = RESTART,
        SendFile = SEND_FILE,
        /// <summary>
        /// A second set of aliases begins here, so Update and FwUpgrade both equal 1.
        /// </summary>
        Update = FW_UPGRADE,
        Configure = DEVICE_SETTING,
        Synchronize = FW_UPGRADE_TA,
        CloneConfiguration = RESTART,
        ImportCsv = SEND_FILE
    }
}
