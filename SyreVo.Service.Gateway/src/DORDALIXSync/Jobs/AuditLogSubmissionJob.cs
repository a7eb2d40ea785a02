/*
 * Quartz job run by the audit-log clustered scheduler, and the counterpart of the agent-log job.
 * It resolves a logger and the gateway service from the IoC container and logs the trigger time in
 * local and UTC form. It then asks the gateway service to start posting audit logs under the
 * "admin" user and logs the returned task id.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using Quartz;
using System;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    public class AuditLogSubmissionJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.AuditLogSubmissionJobScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            ILogger<AuditLogSubmissionJob> _logger = IoC.Instance().Get<ILogger<AuditLogSubmissionJob>>();
            IGatewayService _gwService = IoC.Instance().Get<IGatewayService>();
            _logger.LogDebug("AuditLogSubmissionJob:Audit log posting job triggered at (local time):" + DateTime.Now.ToString("MM/dd/yy H:mm:ss"));
            _logger.LogDebug("AuditLogSubmissionJob:Audit log posting job triggered at (UTC time):" + DateTime.UtcNow.ToString("MM/dd/yy H:mm:ss"));
            // LogType.AuditLogs selects the log kind; the user name passed is the fixed string
            // "admin".
            var taskId = await _gwService.StartPostingGWlogs(LogType.AuditLogs, "admin");
            _logger.LogDebug("AuditLogSubmissionJob:Audit log post task created by job.TaskId:" + taskId);
        }
    }
}
