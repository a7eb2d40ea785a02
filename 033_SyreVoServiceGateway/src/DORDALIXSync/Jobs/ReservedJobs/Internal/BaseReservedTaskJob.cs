using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Quartz;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Extensions;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal
{
    /// <summary>
    /// A one-off job scheduled by <see cref="ReservedTaskScheduler"/> for a DORDALIX reserved task: it reads the task from
    /// the job data ("ReservedTask", JSON) and starts it on the task's devices.
    /// </summary>
    public abstract class BaseReservedTaskJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.System;

        public abstract ReservedTaskJobType ReservedJobType { get; }

        public async Task Execute(IJobExecutionContext context)
        {
            var logger = IoC.Instance().Get<ILogger<BaseReservedTaskJob>>();
            var task = JsonConvert.DeserializeObject<ReservedTask>(context.MergedJobDataMap.GetString("ReservedTask"));

            logger.LogDebug($"{ReservedJobType} job started for reserved task {task?.Id}");
            try
            {
                await HandleReservedTaskAsync(context, task);
            }
            catch (Exception e)
            {
                logger.SecureLogError(e, $"{ReservedJobType} job failed for reserved task {task?.Id}");
            }
        }

        public virtual Task HandleReservedTaskAsync(IJobExecutionContext context, ReservedTask task)
        {
            return StartReservedTaskAsync(task.GetDevicesId(), task);
        }

        protected abstract Task StartReservedTaskAsync(string[] devicesId, ReservedTask task);
    }
}
