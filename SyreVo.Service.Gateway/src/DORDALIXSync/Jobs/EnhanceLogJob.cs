/*
 * Quartz job on the enhance-log clustered scheduler that resolves the gateway log service from the
 * IoC container and calls SaveLogFiles between "started" and "finished" debug entries.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using Quartz;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    class EnhanceLogJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.EnhanceLogJobScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            ILogger<EnhanceLogJob> _logger = IoC.Instance().Get<ILogger<EnhanceLogJob>>();
            IGatewayLogService _gwLogService = IoC.Instance().Get<IGatewayLogService>();
            _logger.LogDebug($"EnhanceLogJob: started");
            // SaveLogFiles is called without await, so "finished" is logged once this call
            // returns.
            _gwLogService.SaveLogFiles();
            _logger.LogDebug($"EnhanceLogJob: finished");
        }
    }
}
