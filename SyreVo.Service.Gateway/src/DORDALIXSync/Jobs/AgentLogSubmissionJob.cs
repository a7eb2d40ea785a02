/*
 * Quartz job run by the agent-log clustered scheduler. On each run it resolves a logger and the
 * gateway service from the IoC container and logs the trigger time in both local and UTC form. It
 * then asks the gateway service to start posting agent logs under the "admin" user and logs the
 * task id that comes back.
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
    public class AgentLogSubmissionJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.AgentLogSubmissionJobScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            ILogger<AgentLogSubmissionJob> _logger = IoC.Instance().Get<ILogger<AgentLogSubmissionJob>>();
            IGatewayService _gwService = IoC.Instance().Get<IGatewayService>();
            // The "MM/dd/yy H:mm:ss" format zero-pads month and day but not the hour, so
            // single-digit hours print as one digit.
            _logger.LogDebug("AgentLogSubmissionJob:Agent log posting job triggered at (local time):" + DateTime.Now.ToString("MM/dd/yy H:mm:ss"));
            _logger.LogDebug("AgentLogSubmissionJob:Agent log posting job triggered at (UTC time):" + DateTime.UtcNow.ToString("MM/dd/yy H:mm:ss"));
            // Only the LogType argument separates this call from the audit-log job's call; the
            // returned id is awaited and written to the debug log.
            var taskId = await _gwService.StartPostingGWlogs(LogType.AgentLogs, "admin");
            _logger.LogDebug("AgentLogSubmissionJob:Agent log post task created by job.TaskId:" + taskId);
        }
    }
}
