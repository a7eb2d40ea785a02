namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum UpdatedFeatureType
    {
        /// <summary>
        /// MULTI_REPORTING_TIME
        /// </summary>
        MULTI_REPORTING_TIME,

        /// <summary>
        /// MONITOR_MODE
        /// </summary>
        MONITOR_MODE,

        /// <summary>
        /// TONER_REPLACEMENT_DETAIL
        /// </summary>
        TONER_REPLACEMENT_DETAIL,

        /// <summary>
        /// DISCOVERY_INTERVAL_SETTING
        /// </summary>
        DISCOVERY_INTERVAL_SETTING,

        /// <summary>
        /// AUTO_SOFTWARE_UPGRADE
        /// </summary>
        AUTO_SOFTWARE_UPGRADE,

        /// <summary>
        /// RESERVED_TASK
        /// </summary>
        RESERVED_TASK,
        DeviceDiscoveryConfig = DISCOVERY_INTERVAL_SETTING,
        AgentFirmware = AUTO_SOFTWARE_UPGRADE,
        AgentLog = 6,
        AgentConfig = 7,
        IPConfig = 8,
    }
}
