/*
 * Rebuilds the counter and consumable posting jobs from a device list pulled from DORDALIX, then
 * stores each device's toner notification settings and makes sure two toner-info task triggers
 * exist. Sync deletes every stored job, unscheduling each one first. It then groups devices by
 * distinct reporting time and schedules one instant DeviceDataJob per time, carrying that group's
 * device ids. Trigger task ids are kept as gateway properties, so each trigger is created only
 * while its property is empty. Sync logs and swallows any exception, so a failure in one step
 * skips every later step in that call.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVo.Service.Gateway.DORDALIXSync.Synchronizer
{
    /// <summary>
    /// Synchronizer for DeviceData operation.
    /// </summary>
    public class DeviceDataSynchronizer : IRemoteServiceSync<List<DeviceListEntry>>
    {
        #region Private Members

        private JobType JobType
        {
            get => JobType.ConsumableByCounter;
        }

        private AgentProperty AgentProperty
        {
            get => AgentProperty.CounterConsumableWebNotification;
        }

        /// <summary>
        /// Each service is wrapped in a Lazy, so it is resolved only on first access through the
        /// matching property below.
        /// </summary>
        private readonly Lazy<IClusteredScheduler> _lazyScheduler = IoC.Instance().GetLazy<IClusteredScheduler>();

        private readonly Lazy<IGatewayDataAccess> _lazyDataAccess = IoC.Instance().GetLazy<IGatewayDataAccess>();

        private readonly Lazy<IDeviceDataAccess> _lazyDeviceDataAccess = IoC.Instance().GetLazy<IDeviceDataAccess>();

        private readonly Lazy<IGatewayService> _lazyService = IoC.Instance().GetLazy<IGatewayService>();

        private readonly Lazy<ITaskManagerClient> _lazyTaskService = IoC.Instance().GetLazy<ITaskManagerClient>();

        private readonly Lazy<ILogger<DeviceDataSynchronizer>> lazyLogger = IoC.Instance().GetLazy<ILogger<DeviceDataSynchronizer>>();

        private IClusteredScheduler _clusteredScheduler
        {
            get => _lazyScheduler.Value;
        }

        private IGatewayDataAccess _dataAccess
        {
            get => _lazyDataAccess.Value;
        }

        private IDeviceDataAccess _deviceDataAccess
        {
            get => _lazyDeviceDataAccess.Value;
        }

        private IGatewayService _service
        {
            get => _lazyService.Value;
        }

        private ITaskManagerClient _taskService
        {
            get => _lazyTaskService.Value;
        }

        private ILogger<DeviceDataSynchronizer> _logger
        {
            get => lazyLogger.Value;
        }

        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Sync data with the device received from the DORDALIX.
        /// </summary>
        /// <param name="model">List of device entries</param>
        public void Sync(List<DeviceListEntry> model)
        {
            try
            {
                _logger.LogDebug($"DeviceDataSynchronizer: Call data access to get the existinf Counter Consumable jobs");
                // Existing jobs are read before anything new is scheduled, so that every old job
                // can be removed first; nothing is matched or reused between old and new jobs.
                var existingJobs = _dataAccess.GetCounterConsumableJobs();

                _logger.LogDebug($"DeviceDataSynchronizer: Call the Group() function to group the resgisterd devices by reporting time");
                // Builds one job per distinct reporting time, each holding the ids of the devices
                // that report at that time.
                var currGrpedJobs = Group(model);

                // Replaces all jobs on every call, even when the reporting times are unchanged.
                RemoveAndRescheduleJobs(existingJobs, currGrpedJobs);

                //Update device notification settings.
                if (model != null && model.Count() > 0)
                {
                    NotificationSetting tonerLevels = model.First().DeviceConfiguration.NotificationSetting;
                    // Runs only for a non-empty list and writes each device's settings separately.
                    PersistNotificationSettings(model);
                }

                // Runs even when the list is empty; repeat calls create nothing once both trigger
                // ids are stored.
                UpdateTonerTriggers();
            }
            catch (Exception ex)
            {
                // Nothing is rethrown, so a caller such as GeneralSynchronizer carries on with its
                // own steps after this method fails.
                _logger.LogError("Exception in DeviceDataSynchronizer:" + ex?.ToString());
            }
        }

        /// <summary>
        /// Copies each device's critical toner levels into DeviceNotificationSettings. A missing
        /// NotificationSetting or TonerLevel leaves the levels null. The unknown-toner flag is true
        /// only when the device reports ON, and false otherwise, including when the setting is
        /// missing.
        /// </summary>
        private void PersistNotificationSettings(List<DeviceListEntry> model)
        {
            foreach (var device in model)
            {
                var notificationSetting = device.DeviceConfiguration.NotificationSetting;
                var deviceNotification = new DeviceNotificationSettings()
                {
                    BlackLevelCritical = notificationSetting?.TonerLevel?.black,
                    CyanLevelCritical = notificationSetting?.TonerLevel?.cyan,
                    YellowLevelCritical = notificationSetting?.TonerLevel?.yellow,
                    MagentaLevelCritical = notificationSetting?.TonerLevel?.magenta,
                    TonerUnknownNotification = notificationSetting?.ErrorEventItem?.UnknownToner == OnOffType.ON ? true : false
                };
                // One update per device, keyed by DeviceId.
                _deviceDataAccess.UpdateNotificationSettings(device.DeviceId, deviceNotification);
            }
        }

        /// <summary>
        /// Update toner level change triggers
        /// </summary>
        public void UpdateTonerTriggers()
        {
            //Create toner level change trigger
            if (string.IsNullOrEmpty(_dataAccess.GetGatewayPropertiesJson(SyncConstants.TonerLevelTriggerTaskId)))
            {
                // Fires when a device's TonerInformation property changes and runs
                // UpdateCachedTonerInfo against gateway target "1".
                ScheduleTaskRequest request = new ScheduleTaskRequest
                {
                    TaskName = "Toner Level Changes Trigger",
                    Description = "Trigger operation when device toner level gets changed",
                    Persistent = false,
                    Schedule = OBROVIK.Utility.DomainModel.TaskManager.Enum.TaskTrigger.Global,
                    Retries = 0,
                    IsEnabled = true,
                    TaskType = OBROVIK.Utility.DomainModel.TaskManager.Enum.TaskType.DeviceTracker,
                    CreatedBy = "admin",
                    TriggerDefinition = new TriggerDefinition
                    {
                        TriggerEvent = TriggerEventType.PropertyChanged,
                        PropertyName = OBROVIK.Utility.DomainModel.RuleManager.PropertyTracking.TrackedProperty.TonerInformation,
                        TriggerSetting = TriggerSettings.ExecuteOnce,
                    },
                    Operations = new List<Operation>()
                    {
                        new Operation { Type = OperationType.UpdateCachedTonerInfo },
                    },
                    Targets = new List<OperationTarget>()
                    {
                        new OperationTarget() { TargetType = TargetType.Gateway, Target = "1" }
                    }
                };
                // Result blocks until the task manager returns the new id. If the call fails,
                // nothing is stored, so the next call tries again.
                int id = _taskService.ScheduleTask(request).Result;
                _logger.LogDebug($"CreateDeleteTonerTriggers(): Toner level change trigger was created taskId:{id}");
                // Storing the id under this key is what stops the trigger from being created again
                // on later calls.
                _dataAccess.CreateAgentProperties(SyncConstants.TonerLevelTriggerTaskId, OBROVIK.Utility.Communication.Helpers.JsonHelpers.Serialize<int>(id));
            }

            //Create discovery trigger
            if (string.IsNullOrEmpty(_dataAccess.GetGatewayPropertiesJson(SyncConstants.TonerLevelTriggerDiscoveryTaskId)))
            {
                // Same operation and target as the trigger above, but fired by the
                // DeviceDiscovered event, so newly found devices also get their toner info cached.
                ScheduleTaskRequest request = new ScheduleTaskRequest
                {
                    TaskName = "Toner Level Changes Trigger On Device Discovered",
                    Description = "Trigger operation when device is discovered",
                    Persistent = false,
                    Schedule = OBROVIK.Utility.DomainModel.TaskManager.Enum.TaskTrigger.Global,
                    Retries = 0,
                    IsEnabled = true,
                    TaskType = OBROVIK.Utility.DomainModel.TaskManager.Enum.TaskType.DeviceTracker,
                    CreatedBy = "admin",
                    TriggerDefinition = new TriggerDefinition
                    {
                        TriggerEvent = TriggerEventType.DeviceDiscovered,
                        TriggerSetting = TriggerSettings.ExecuteOnce,
                    },
                    Operations = new List<Operation>()
                    {
                        new Operation { Type = OperationType.UpdateCachedTonerInfo },
                    },
                    Targets = new List<OperationTarget>()
                    {
                        new OperationTarget() { TargetType = TargetType.Gateway, Target = "1" }
                    }
                };
                int id = _taskService.ScheduleTask(request).Result;
                _logger.LogDebug($"CreateDeleteTonerTriggers(): Toner level change trigger was created for discovery taskId:{id}");
                _dataAccess.CreateAgentProperties(SyncConstants.TonerLevelTriggerDiscoveryTaskId, OBROVIK.Utility.Communication.Helpers.JsonHelpers.Serialize<int>(id));
            }
        }

        /// <summary>
        /// Unused; DeviceDataSynchronizer gets called with the device list parameter.
        /// </summary>
        public void Sync()
        {
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Flattens all reporting times, removes duplicate strings, and makes one job per time
        /// listing every device whose times contain it. Example: A reports at "08:00" and "17:30",
        /// B at "08:00", giving two jobs: 08:00 with [A, B] and 17:30 with [A]. Duplicates are
        /// found by string, so "8:00" and "08:00" give two jobs with the same posting time.
        /// </summary>
        private List<DeviceCounterConsumableJob> Group(List<DeviceListEntry> model)
        {
            var currSetting = model.SelectMany(m => m.DeviceConfiguration.CounterSubmission.ReportingTime).Distinct();
            var jobs = new List<DeviceCounterConsumableJob>();
            // One timestamp is read once, so every job gets the same UTC date.
            var time = DateTime.UtcNow;
            foreach (var item in currSetting)
            {
                var parsedTime = ToTimeSpan(item);
                jobs.Add(new DeviceCounterConsumableJob()
                {
                    PostingTime = new DateTime(time.Year, time.Month, time.Day, parsedTime.Hours, parsedTime.Minutes, 0),
                    DeviceIds = model.Where(x => x.DeviceConfiguration.CounterSubmission.ReportingTime.Contains(item)).Select(x => x.DeviceId).ToList()
                });
            }
            return jobs;
        }

        /// <summary>
        /// Unschedules and deletes every stored job, then schedules and stores each current job. A
        /// null or empty stored list just skips the removal.
        /// </summary>
        private void RemoveAndRescheduleJobs(List<DeviceCounterConsumableJob> existedJobs, List<DeviceCounterConsumableJob> currJobs)
        {
            if (existedJobs != null && existedJobs.Count() > 0)
            {
                foreach (var job in existedJobs)
                {
                    // The scheduler entry is removed before its stored record, so the record's
                    // JobId is still there for the call.
                    _clusteredScheduler.UnscheduleJob<DeviceDataJob>(job.JobId);
                    _dataAccess.DeleteDeviceSyncJob(job.JobId);
                }
            }

            foreach (var job in currJobs)
            {
                // Device ids reach the job only through this dictionary, under the
                // SyncConstants.DeviceIds key.
                var jobArgs = new JobArguments { Arguments = new Dictionary<string, List<string>> { { SyncConstants.DeviceIds, job.DeviceIds } } };
                // ToLocalTime treats the Unspecified-kind PostingTime as UTC. Example: with a
                // local offset of +02:00, a reporting time of "08:00" starts at 10:00 local time.
                var schedule = new JobSchedule { Type = ScheduleType.Instant, JobStartTime = job.PostingTime.ToLocalTime() };
                // The id returned by the scheduler is set on the job before it is stored, so the
                // next sync can unschedule it.
                job.JobId = _clusteredScheduler.ScheduleJob<DeviceDataJob>(jobArgs, schedule);
                _dataAccess.CreateDeviceCounterConsumableJob(job);
            }
        }


        /// <summary>
        /// Takes "HH:mm" after trimming, for example " 17:30 " gives 17 h 30 m, and ignores any
        /// seconds part. A string with no colon throws IndexOutOfRangeException and a non-number
        /// throws FormatException, both caught in Sync. TimeSpan carries overflow into the next
        /// unit, so "25:00" gives Hours 1 and the job posts at 01:00.
        /// </summary>
        private TimeSpan ToTimeSpan(string time)
        {
            var parsedTime = time.Trim().Split(':');
            return new TimeSpan(Convert.ToInt32(parsedTime[0]), Convert.ToInt32(parsedTime[1]), 0);
        }

        private bool IsSameTime(DeviceCounterConsumableJob job, DeviceCounterConsumableJob x)
        {
            return job.PostingTime.Hour == x.PostingTime.Hour && job.PostingTime.Minute == x.PostingTime.Minute;
        }

        #endregion Private Members
    }
}
