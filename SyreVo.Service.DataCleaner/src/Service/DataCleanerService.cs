/*
 * Deletes old device history, scheduler records, notifications, reports, finished operations and
 * temp tables, and registers a daily clustered job that triggers this cleanup. ScheduleJob checks
 * a stored record of system-level cleanup jobs before creating one, so a restart does not add a
 * second job, and the scheduled DataCleanerJob later calls CleanData. CleanData wraps each
 * deletion in its own try block, so a failing step is logged and the remaining steps still run.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Utility.DomainModel.AuditLog;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using SyreVo.DataAccess.Data.Abstract;
using IDeviceDataAccess = SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess;
using SyreVo.Service.DataCleaner.Scheduler;
using SyreVo.Service.DataCleaner.Service.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVo.Service.DataCleaner.Service
{
    public class DataCleanerService : IDataCleanerService
    {
        /// <summary>
        /// Fixed retention window passed to the period-based deletions; nothing reads a configured
        /// value, so changing retention means changing this constant.
        /// </summary>
        private const LogStoragePeriod _defaultPeriod = LogStoragePeriod.LastMonth;

        private readonly ILogger<DataCleanerService> _logger;
        private readonly IClusteredScheduler _clusteredScheduler;
        private readonly IDataCleanerDataAccess _dataAccess;
        private readonly IDeviceDataAccess _deviceDataAccess;

        /// <summary>
        /// Every dependency is required: a null argument throws ArgumentNullException at
        /// construction rather than failing later inside a scheduled run.
        /// </summary>
        public DataCleanerService(ILogger<DataCleanerService> logger,
            IClusteredScheduler clusteredScheduler,
            IDataCleanerDataAccess dataAccess,
            IDeviceDataAccess deviceDataAccess)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
            _clusteredScheduler = clusteredScheduler ?? throw new ArgumentNullException(nameof(clusteredScheduler));
            _dataAccess = dataAccess ?? throw new ArgumentNullException(nameof(dataAccess));
            _deviceDataAccess = deviceDataAccess ?? throw new ArgumentNullException(nameof(deviceDataAccess));
        }

        /// <summary>
        /// Steps run in a fixed order, and an exception from any deletion call is caught and logged
        /// with that step's name before the next step starts.
        /// </summary>
        public void CleanData()
        {
            _logger.LogInformation("CleanData() started");

            try
            {
                // The three device history deletions take no period, so the age limit they apply
                // is decided inside the device data access.
                _deviceDataAccess.DeleteDeviceHistoricalAlerts();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail to clear Alerts");
            }

            try
            {
                _deviceDataAccess.DeleteDeviceHistoricalCounters();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail to clear Counters");
            }

            try
            {
                _deviceDataAccess.DeleteDeviceHistoricalToners();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail to clear Toners");
            }

            try
            {
                _dataAccess.ClearQuartzJobs();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail to clear Quartz Jobs");
            }

            // Copied into a local so the same value is logged and passed to the three deletions
            // that follow.
            var period = _defaultPeriod;
            _logger.LogDebug($"Storage period={period}");

            try
            {
                _dataAccess.DeleteNotifications(period);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail to clear Notifications");
            }

            try
            {
                _dataAccess.DeleteReports(period);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail to clear Reports");
            }

            try
            {
                _dataAccess.DeleteFinishedOperations(period);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail to clear operations");
            }

            try
            {
                _dataAccess.DeleteTempTables();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Fail to clear temp tables");
            }

            _logger.LogDebug("CleanData() Finished");
        }

        /// <summary>
        /// Uses a stored database record, not the scheduler itself, to decide whether a cleanup job
        /// exists. With a count of 0 it creates one, and with any positive count it only logs the
        /// recorded jobs and returns.
        /// </summary>
        public void ScheduleJob()
        {
            // Resolved from the global container rather than the constructor; the same instance is
            // used both to check for jobs and to record the new one.
            var dataAccess = IoC.Instance().Get<ICommonDataAccess>();
            int jobCount = dataAccess.GetSystemLevelQuartzJobCount(SystemLevelQuartzJobType.Cleanup_job);
            _logger.LogDebug($"ScheduleJob(): Found {jobCount} existing jobs. Current time UTC: {DateTime.UtcNow.ToString()}");

            if (jobCount > 0)
            {
                var timestamps = dataAccess.GetSystemLevelQuartzJobs(SystemLevelQuartzJobType.Cleanup_job);
                // A positive count with no rows returned only produces a warning, and it still
                // prevents a new job from being created.
                if(timestamps != null && timestamps.Count() > 0)
                {
                    // Null entries are skipped, so two rows give "[id1, time1], [id2, time2]".
                    string timestampList = String.Join(", ", timestamps.Where(ji => ji != null)
                        .Select(ji => "[" + ji.QuartzJobID + ", " + ji.Timestamp.ToString() + "]"));
                    _logger.LogDebug("ScheduleJob(): Cleanup jobs timestamp: " + timestampList);
                }
                else
                {
                    _logger.LogWarning("ScheduleJob(): Information about cleanup jobs is not found");
                }

                _logger.LogDebug("ScheduleJob(): Found existing job, ignoring job creation.");
                return;
            }

            // The first run is five minutes after scheduling and later runs follow every 24 hours;
            // scheduling at 10:00 UTC gives runs at 10:05 each day.
            var schedule = new JobSchedule
            {
                Type = ScheduleType.Recurring,
                JobStartTime = DateTime.UtcNow.AddMinutes(5),
                RepetitionInterval = TimeSpan.FromDays(1)
            };
            // The job reads no arguments, so an empty dictionary is passed.
            var args = new JobArguments
            {
                Arguments = new Dictionary<string, object>()
            };
            var jobId = _clusteredScheduler.ScheduleJob<DataCleanerJob>(args, schedule);
            _logger.LogDebug($"ScheduleJob(): Created {schedule.Type.ToString()} job to start in {schedule.JobStartTime} with jobId {jobId}");

            // Records the scheduler's job ID under the cleanup type so that the next ScheduleJob
            // call finds it and skips creation; Timestamp holds the planned first run time.
            var quartzJob = new SystemLevelQuartzJob()
            {
                QuartzJobType = SystemLevelQuartzJobType.Cleanup_job,
                QuartzJobID = jobId,
                Timestamp = DateTime.UtcNow.AddMinutes(5)
            };
            // Saved only after scheduling, so a record exists only for a job the scheduler
            // accepted and returned an ID for.
            dataAccess.AddSystemLevelQuartzJob(quartzJob);
        }

    }
}
