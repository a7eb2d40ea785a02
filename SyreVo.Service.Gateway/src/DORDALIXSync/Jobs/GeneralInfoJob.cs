/*
 * Quartz job on the general-info clustered scheduler that logs its trigger time in local and UTC
 * form and then runs a new GeneralSynchronizer's Sync on each run.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Synchronizer;
using Quartz;
using System;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    public class GeneralInfoJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.GeneralInfoJobScheduler;

        public async Task Execute(IJobExecutionContext context)
        {
            ILogger<GeneralInfoJob> _logger = IoC.Instance().Get<ILogger<GeneralInfoJob>>();
            _logger.LogDebug("GeneralInfoJob: General Health check job triggered at (local time):" + DateTime.Now.ToString("MM/dd/yy H:mm:ss"));
            _logger.LogDebug("GeneralInfoJob: General Health check job triggered at (UTC time):" + DateTime.UtcNow.ToString("MM/dd/yy H:mm:ss"));
            // A fresh synchronizer is created per run, so no synchronizer state carries over
            // between triggers; Sync is called without await.
            new GeneralSynchronizer().Sync();
        }
    }
}
