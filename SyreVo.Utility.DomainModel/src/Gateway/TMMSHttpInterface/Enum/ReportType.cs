namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum ReportType
    {
        /// <summary>
        /// STATUS_PAGE
        /// </summary>
        STATUS_PAGE,
        /// <summary>
        /// SERVICE_STATUS_PAGE
        /// </summary>
        SERVICE_STATUS_PAGE,
        /// <summary>
         /// NETWORK_STATUS_PAGE
         /// </summary>
        NETWORK_STATUS_PAGE,
        /// <summary>
        /// MAINTENANCE_REPORT
        /// </summary>
        MAINTENANCE_REPORT,
        /// <summary>
        /// APPLICATION_STATUS
        /// </summary>
        APPLICATION_STATUS,
        /// <summary>
        /// EVENT_LOG
        /// </summary>
        EVENT_LOG,
        /// <summary>
        /// JOB_LOG
        /// </summary>
        JOB_LOG,
        /// <summary>
        /// FAX_REPORT
        /// </summary>
        FAX_REPORT,
        /// <summary>
        /// DEBUG_LOG
        /// </summary>
        DEBUG_LOG,
        /// <summary>
        /// DEBUG_LOG_ON_DEMAND
        /// </summary>
        DEBUG_LOG_ON_DEMAND,
        /// <summary>
        /// AGENT_LOG
        /// </summary>
        AGENT_LOG,
        /// <summary>
        /// AGENT_AUDIT_LOG
        /// </summary>
        AGENT_AUDIT_LOG,
        /// <summary>
        /// IMAGE
        /// </summary>
        IMAGE,
        /// <summary>
        /// EVENT_LOG_MBA
        /// </summary>
        EVENT_LOG_MBA,
        /// <summary>
        /// SNAPSHOT_MBA
        /// </summary>
        SNAPSHOT_MBA,
        /// <summary>
        /// SYSTEM_SETTING_LIST
        /// </summary>
        SYSTEM_SETTING_LIST,
        AgentLog = AGENT_LOG,
        AuditLog = AGENT_AUDIT_LOG,
        HardwareStatusPage = STATUS_PAGE,
    }
}
