using OBROVIK.Utility.Common.Resources.Enum;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

using SyreVo.Utility.DomainModel.Gateway.Enum;

using System.Globalization;
using OBROVIK.Utility.DomainModel.ServiceManager.Enum;

namespace SyreVo.Worker.GatewayLogs.Services.Abstract
{
    public interface IGatewayLogsWorkerService
    {
        OperationStatusInfo PostAgentLogs();
        OperationStatusInfo PostAuditLogs();
        System.IO.MemoryStream GetAgentLogZipStream(CultureInfo culture);
    }
}
