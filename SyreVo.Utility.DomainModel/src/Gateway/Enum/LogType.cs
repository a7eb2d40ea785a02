/*
 * Log kinds, AGENT_LOG 0 and AUDIT_LOG 1, each with singular and plural aliases.
 */
using System;

namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum LogType
    {
        AGENT_LOG = 0,
        AUDIT_LOG = 1,
        AgentLog = AGENT_LOG,
        AgentLogs = AGENT_LOG,
        AuditLog = AUDIT_LOG,
        AuditLogs = AUDIT_LOG,
    }
}
