/*
 * Schedules work on an IClusteredScheduler in two ways. A recurring sync job runs every three
 * hours, and its running state lives in a system-level job record kept through the common data
 * access, not in this object. Single reserved tasks get one-time jobs picked by task type; each
 * job carries the task serialized as JSON, and its returned name is stored against the task id so
 * UnscheduleTask can later find and cancel it. Start, stop and running checks for the sync job
 * share one lock; per-task scheduling is not locked.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.ReservedTasks.Helpers;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Extensions;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Helpers;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ReservedTasks;
using OBROVIK.Utility.DomainModel.TaskManager.Util;

using Newtonsoft.Json;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs.Internal
{
    /// <summary>
    /// Reserved task scheduler.
    /// </summary>
    internal class ReservedTaskScheduler : IReservedTaskScheduler
    {
        //
        // private fields
        //
        private readonly object syncJobSyncRoot = new object();

        //
        // dependencies
        //
        private readonly ICommonDataAccess commonDataAccess;
        protected readonly IClusteredScheduler scheduler;
        protected readonly IReservedTaskClient reservedTaskClient;
        protected readonly IReservedTaskDataAccess dataAccess;
        private readonly IReservedTaskConfiguratonDataAccess configuration;
        protected readonly IEqualityComparer<ReservedTask> taskComparer;
        private readonly ILogger<ReservedTaskScheduler> logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReservedTaskScheduler"/> class.
        /// </summary>
        /// <param name="scheduler">Scheduler.</param>
        /// <param name="reservedTaskClient">Reserved task client.</param>
        /// <param name="dataAccess">Data access.</param>
        /// <param name="configuration">Reserved task configuration data access.</param>
        /// <param name="commonDataAccess">Common data access.</param>
        /// <param name="logger">Logger.</param>
        public ReservedTaskScheduler(IClusteredScheduler scheduler,
                                     IReservedTaskClient reservedTaskClient,
                                     IReservedTaskDataAccess dataAccess,
                                     IReservedTaskConfiguratonDataAccess configuration,
                                     ICommonDataAccess commonDataAccess,
                                     ILogger<ReservedTaskScheduler> logger)
        {
            this.scheduler        = scheduler;
            this.reservedTaskClient = reservedTaskClient;
            this.dataAccess       = dataAccess;
            this.configuration    = configuration;
            this.commonDataAccess = commonDataAccess;
            this.logger           = logger;
            this.taskComparer     = new ReservedTaskEqualityComparer();
        }

        /// <inheritdoc />
        public bool StartReservedSyncJob(TimeSpan firstStartOffset)
        {
            // The lock serializes start, stop and check within this instance; the nested call to
            // ReservedSyncJobIsRunning takes the same lock again, which Monitor allows on the same
            // thread.
            lock (this.syncJobSyncRoot)
            {
                if (this.ReservedSyncJobIsRunning(out SystemLevelQuartzJob job))
                {
                    // An already recorded sync job makes this throw rather than return false, so
                    // the method returns only true.
                    throw new InvalidOperationException("The reserved sync job already running");
                }

                // First run is at now plus firstStartOffset, then every three hours; for an offset
                // of 10 minutes the first run is 10 minutes from now.
                JobSchedule schedule = new JobSchedule()
                {
                    Type                = ScheduleType.Recurring,
                    JobStartTime        = DateTime.UtcNow + firstStartOffset,
                    RepetitionInterval  = TimeSpan.FromHours(3)
                };

                JobArguments arguments = new JobArguments()
                {
                    Arguments = new Dictionary<string, object>(),
                };

                // The scheduler's returned job name is kept as QuartzJobID in the record, which is
                // what the stop path later uses to unschedule and delete it.
                SystemLevelQuartzJob quartzJob = new SystemLevelQuartzJob()
                {
                    QuartzJobID   = this.scheduler.ScheduleJob<ReservedTaskSyncJob>(arguments, schedule),
                    QuartzJobType = SystemLevelQuartzJobType.GatewayReservedTaskSyncJob,
                    Timestamp     = DateTime.UtcNow
                };
                this.commonDataAccess.AddSystemLevelQuartzJob(quartzJob);

                return true;
            }
        }

        /// <inheritdoc />
        public void StopReservedSyncJob()
        {
            lock (this.syncJobSyncRoot)
            {
                if (this.ReservedSyncJobIsRunning(out SystemLevelQuartzJob job))
                {
                    // The job is removed from the scheduler before its record is deleted, using
                    // the id read from that record.
                    this.scheduler.UnscheduleJob<ReservedTaskSyncJob>(job.QuartzJobID);
                    this.commonDataAccess.RemoveSystemLevelQuartzJob(job.QuartzJobID);
                }
                else
                {
                    // Stopping when no record exists throws.
                    throw new InvalidOperationException("The reserved sync job already stopped");
                }
            }
        }

        /// <inheritdoc />
        public bool ReservedSyncJobIsRunning(out SystemLevelQuartzJob job)
        {
            lock (this.syncJobSyncRoot)
            {
                // "Running" means a stored record of this job type exists; the scheduler itself is
                // not queried.
                job = commonDataAccess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.GatewayReservedTaskSyncJob);

                return job != null;
            }
        }

        /// <inheritdoc />
        public void ScheduleTask(ReservedTask task)
        {
            // GetTaskType returns a nullable value; null or any unlisted type reaches the default
            // branch, which only logs and schedules nothing.
            ReservedTaskType? taskType = task.GetTaskType();

            switch (taskType)
            {
                case ReservedTaskType.AutoFirmwareUpgrade:
                    this.ScheduleAutoFirmwareUpgradeTask(task);
                    break;
                case ReservedTaskType.FirmwareUpgrade:
                    this.ScheduleFirmwareUpgradeTask(task);
                    break;
                case ReservedTaskType.DeviceSetting:
                    this.ScheduleDeviceSettingTask(task);
                    break;
                case ReservedTaskType.DeviceSendFile:
                    this.ScheduleDeviceSendFileTask(task);
                    break;
                case ReservedTaskType.DeviceRestart:
                    this.ScheduleDeviceRestartTask(task);
                    break;

                default:
                    this.logger.LogError(string.Format("Unknown task type: {0}", taskType));
                    break;
            }
        }

        /// <inheritdoc />
        public void ScheduleAutoFirmwareUpgradeTask(ReservedTask task, bool skipPreprinting = false)
        {
            // A task with a preprint URL gets only the preprinting job here, 12 hours before its
            // scheduled time; passing skipPreprinting true schedules the upgrade job itself. A
            // schedule 20 hours from now gives a preprinting job 8 hours from now, and one 5 hours
            // from now is clamped to run at once.
            if (!skipPreprinting && task.HasAutoFirmwareUpgradePreprintingTask())
            {
                TimeSpan preprintingOffset = TimeSpan.FromHours(-12);
                this.ScheduleJob<AutoFirmwareUpgradePreprintingSyncJob>(task, ReservedTaskJobType.AutoFirmwareUpgradePreprinting, preprintingOffset);
            }
            else
            {
                this.ScheduleJob<AutoFirmwareUpgradeSyncJob>(task, ReservedTaskJobType.AutoFirmwareUpgrade);
            }
        }

        /// <inheritdoc />
        public void ScheduleFirmwareUpgradeTask(ReservedTask task)
        {
            this.ScheduleJob<FirmwareUpgradeSyncJob>(task, ReservedTaskJobType.FirmwareUpgrade);
        }

        /// <inheritdoc />
        public void ScheduleDeviceSettingTask(ReservedTask task)
        {
            this.ScheduleJob<DeviceSettingSyncJob>(task, ReservedTaskJobType.DeviceSetting);
        }

        /// <inheritdoc />
        public void ScheduleDeviceSendFileTask(ReservedTask task)
        {
            this.ScheduleJob<DeviceSendFileSyncJob>(task, ReservedTaskJobType.DeviceSendFile);
        }

        /// <inheritdoc />
        public void ScheduleDeviceRestartTask(ReservedTask task)
        {
            this.ScheduleJob<DeviceRestartSyncJob>(task, ReservedTaskJobType.DeviceRestart);
        }

        private void ScheduleJob<TJob>(ReservedTask task, ReservedTaskJobType jobType, TimeSpan startOffset = default) where TJob : IClusteredJob, new()
        {
            // The offset is added before clamping, so a negative offset that lands in the past
            // still yields the current time.
            DateTime scheduledTime = this.GetCorrectedTimeIfInvalid(this.GetScheduledTime(task) + startOffset);

            logger.SecureLogDebug(FormattableStringFactory.Create("Schedule job for task \"{0}\"; time: {1} UTC", task.Id, scheduledTime));
            var schedule = new JobSchedule()
            {
                Type         = ScheduleType.OneTime,
                JobStartTime = scheduledTime
            };

            // The whole task is serialized under the "ReservedTask" key, so the job receives the
            // task as it was at scheduling time.
            var arguments = new JobArguments()
            {
                Arguments = new Dictionary<string, object>()
                {
                    { "ReservedTask", JsonConvert.SerializeObject(task)}
                }
            };

            string jobName = this.scheduler.ScheduleJob<TJob>(arguments, schedule);
            // The job name is saved per task id and job type; UnscheduleTask reads these names
            // back.
            this.dataAccess.UpdateJobNameForReservedTask(task.Id, jobType, jobName);
        }

        private DateTime GetCorrectedTimeIfInvalid(DateTime dateTime)
        {
            // A time in the past becomes the current time, so the one-time job is scheduled to
            // start right away.
            if (dateTime < DateTime.UtcNow)
            {
                return DateTime.UtcNow;
            }

            return dateTime;
        }

        private DateTime GetScheduledTime(ReservedTask task)
        {
            // Without a trigger schedule the task is scheduled for now.
            var scheduledTime = DateTime.UtcNow;
            bool hasSchedule  = task.Request?.Trigger?.Schedule != null;

            if (hasSchedule)
            {
                // The schedule is in seconds and is multiplied by 1000L into milliseconds with
                // long arithmetic; 1,700,000,000 seconds becomes 1,700,000,000,000 milliseconds.
                scheduledTime = DateTimeUtil.MilliSecToDateTime(task.Request.Trigger.Schedule.Value * 1000L);
            }

            return scheduledTime;
        }

        /// <inheritdoc />
        public void UnscheduleTask(ReservedTask task)
        {
            // Every stored job name for the task is unscheduled on the system scheduler; a null
            // result means nothing to cancel, and the stored names are not removed here.
            IReadOnlyCollection<string> jobNames = this.dataAccess.GetJobNamesForReservedTask(task.Id);

            if (jobNames == null)
            {
                return;
            }

            foreach (string jobName in jobNames)
            {
                this.scheduler.UnscheduleJob(jobName, ClusteredSchedulerType.System);
            }
        }

    }
}
