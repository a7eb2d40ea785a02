/*
 * Runs the preprint step of an automatic firmware upgrade reserved task. It reuses the send-file
 * flow of its base class but takes the download URL from the firmware-upgrade operation's preprint
 * URL. Once that flow has finished or thrown, the same task is handed to the reserved-task
 * scheduler to schedule the upgrade itself.
 */
using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Extensions;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;
using Quartz;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs
{
    public class AutoFirmwareUpgradePreprintingSyncJob : DeviceSendFileSyncJob
    {
        private readonly IReservedTaskScheduler _scheduler;
        private readonly Microsoft.Extensions.Logging.ILogger<AutoFirmwareUpgradePreprintingSyncJob> _logger; 
        
        public AutoFirmwareUpgradePreprintingSyncJob()
        {
            IDependencyInjection di = IoC.Instance();
            _scheduler = di.GetRequiredService<IReservedTaskScheduler>();
            _logger = di.GetRequiredService<Microsoft.Extensions.Logging.ILogger<AutoFirmwareUpgradePreprintingSyncJob>>(); 
        }
        public override ReservedTaskJobType ReservedJobType => ReservedTaskJobType.AutoFirmwareUpgradePreprint;

        public override async Task HandleReservedTaskAsync(IJobExecutionContext context, ReservedTask task)
        {
            var devicesId = task.GetDevicesId();
            
            try
            {
                await StartReservedTaskAsync(devicesId, task);
            }
            catch (Exception e)
            {
                _logger.SecureLogError(e, $"Unexpected error during scheduling printing task");
            }
            
            // Reached even when printing failed, because the catch above logs and swallows the
            // exception.
            _scheduler.ScheduleAutoFirmwareUpgradeTask(task, true);
        }
        protected override string GetDownloadUrl(ReservedTask task)
        {
            // Any missing link in the chain yields null, and the base DownloadFileAsync then
            // throws, so no print task is scheduled.
            return task.Request?.ReservedTaskOperation?.FwUpgradeTa?.PreprintDownloadUrl;
        }
    }
}
