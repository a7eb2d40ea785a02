/*
 * Report kinds with explicit values 0 to 16. The Gateway ReportType numbers implicitly in another
 * order; for example, 10 is FAX_REPORT here but AGENT_LOG there. Convert between them by name, not
 * by value.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum ReportType
    {
        STATUS_PAGE = 0,
        SERVICE_STATUS_PAGE = 1,
        NETWORK_STATUS_PAGE = 2,
        MAINTENANCE_REPORT = 3,
        APPLICATION_STATUS = 4,
        EVENT_LOG = 5,
        JOB_LOG = 6,
        CONSUMABLE_LOG = 7,
        DEBUG_LOG = 8,
        AGENT_LOG = 9,
        FAX_REPORT = 10,
        AGENT_AUDIT_LOG = 11,
        IMAGE = 12,
        EVENT_LOG_MBA = 13,
        SNAPSHOT_MBA = 14,
        SYSTEM_SETTING_LIST = 15,
        DEBUG_LOG_ON_DEMAND = 16,
        AgentLog = AGENT_LOG,
        AuditLog = AGENT_AUDIT_LOG,
    }
}
