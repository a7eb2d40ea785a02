/*
 * Base for system clustered jobs that each run one reserved task. Execute deserializes the task
 * from the "ReservedTask" job data, records the task's devices and lets the subclass start the
 * work, logging any failure without rethrowing it. A second phase runs after that, whether or not
 * the first one failed: devices still not completed are set to FAILED, and every device's status
 * is posted through the reserved task client, with its own failure logging.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Quartz;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Extensions;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.ReservedTasks;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal
{
    /// <summary>
    /// A one-off job scheduled by <see cref="ReservedTaskScheduler"/> for a DORDALIX reserved task: it reads the task from
    /// the job data ("ReservedTask", JSON) and starts it on the task's devices, whose outcomes the device-task services
    /// record; a device left without one has failed. It then posts each device's status to DORDALIX.
    /// </summary>
    public abstract class BaseReservedTaskJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.System;

        public abstract ReservedTaskJobType ReservedJobType { get; }

        public async Task Execute(IJobExecutionContext context)
        {
            var logger = IoC.Instance().Get<ILogger<BaseReservedTaskJob>>();
            // If the job data holds no task, task is null; the logs use task?.Id, but the first
            // step inside the try then throws, and that is caught and logged.
            var task = JsonConvert.DeserializeObject<ReservedTask>(context.MergedJobDataMap.GetString("ReservedTask"));

            var dataAccess = IoC.Instance().Get<IReservedTaskDataAccess>();

            logger.LogDebug($"{ReservedJobType} job started for reserved task {task?.Id}");
            try
            {
                // The devices are saved before any work starts, so the later FAILED update covers
                // every device of the task, even when starting fails early.
                dataAccess.SaveDevicesForReservedTask(task.Id, task.GetDevicesId());
                await HandleReservedTaskAsync(context, task);
            }
            catch (Exception e)
            {
                logger.SecureLogError(e, $"{ReservedJobType} job failed for reserved task {task?.Id}");
            }

            try
            {
                // Unfinished devices are marked FAILED before the statuses are read, so the posted
                // list holds no pending entries.
                dataAccess.UpdateNotCompletedDeviceStatus(task.Id, TaskStatusType.FAILED);
                var progresses = dataAccess.GetDevicesStatus(task.Id).Select(d => new ReservedTaskProgress { DeviceId = d.DeviceId, TaskStatus = d.Status }).ToList();
                await IoC.Instance().Get<IReservedTaskClient>().PostReservedTaskProgress(task.Id, progresses);
            }
            catch (Exception e)
            {
                logger.SecureLogError(e, $"{ReservedJobType} job could not post the progress of reserved task {task?.Id}");
            }
        }

        /// <summary>
        /// By default all of the task's device ids are passed to the start step.
        /// </summary>
        public virtual Task HandleReservedTaskAsync(IJobExecutionContext context, ReservedTask task)
        {
            return StartReservedTaskAsync(task.GetDevicesId(), task);
        }

        protected abstract Task StartReservedTaskAsync(string[] devicesId, ReservedTask task);
    }
}
