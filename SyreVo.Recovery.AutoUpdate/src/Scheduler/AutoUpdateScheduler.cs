/*
 * Wraps the clustered scheduler to register two jobs and to cancel update jobs. It schedules a
 * single-run update job at a given time and a daily settings sync, and it cancels update jobs by
 * the identifiers that scheduling returned. Callers must keep those identifiers, because
 * cancelling needs them.
 */
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using SyreVo.Recovery.AutoUpdate.Scheduler.Abstract;
using System;
using System.Collections.Generic;

namespace SyreVo.Recovery.AutoUpdate.Scheduler
{
    public class AutoUpdateScheduler : IAutoUpdateScheduler

    {
        private IClusteredScheduler _clusteredScheduler;

        public AutoUpdateScheduler(IClusteredScheduler clusteredScheduler)
        {
            if (clusteredScheduler == null)
            {
                throw new ArgumentNullException(nameof(clusteredScheduler));
            }
            _clusteredScheduler = clusteredScheduler;
        }

        /// <summary>
        /// The start time is passed through unchanged; in this program the settings job has already
        /// moved it to a future time.
        /// </summary>
        public string ScheduleAutoUpdateJob(DateTime jobStartDateTime)
        {
            JobSchedule schedule = new JobSchedule()
            {
                Type = ScheduleType.Once,             
                JobStartTime = jobStartDateTime
            };

            JobArguments arguments = new JobArguments()
            {
                Arguments = new Dictionary<string, object>()
            };

            return _clusteredScheduler.ScheduleJob<AutoUpdateJob>(arguments, schedule);
        }

        public string ScheduleDORDALIXSyncJob()
        {
            JobArguments arguments = new JobArguments()
            {
                Arguments = new Dictionary<string, object>()
            };

            // The first run is the current UTC moment, then one run every 24 hours (the TimeSpan
            // arguments are hours, minutes and seconds).
            JobSchedule schedule = new JobSchedule()
            {
                Type = ScheduleType.Repetitive,
                JobStartTime = DateTime.UtcNow,
                RepetitionInterval = new TimeSpan(24,0,0)
            };

            return _clusteredScheduler.ScheduleJob<GetDORDALIXAutoUpdateSettingsJob>(arguments, schedule);

        }

        public void CancelAutoUpdateJob(string[] jobIds)
        {
            _clusteredScheduler.UnscheduleJobs<AutoUpdateJob>(jobIds);
        }
    }
}
