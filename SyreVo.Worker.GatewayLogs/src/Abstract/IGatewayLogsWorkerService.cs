/*
 * Declares the service contract for posting agent logs and audit logs, and for returning agent
 * logs as an in-memory stream for a culture.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

using SyreVo.Utility.DomainModel.Gateway.Enum;

using System.Globalization;

namespace SyreVo.Worker.GatewayLogs.Services.Abstract
{
    public interface IGatewayLogsWorkerService
    {
        OperationStatusInfo PostAgentLogs();
        OperationStatusInfo PostAuditLogs();
        System.IO.MemoryStream GetAgentLogZipStream(CultureInfo culture);
    }
}
