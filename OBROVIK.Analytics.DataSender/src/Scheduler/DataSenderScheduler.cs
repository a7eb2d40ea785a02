/*
 * Switches the recurring analytics send job on and off and reports its state. The job counts as
 * enabled exactly when a system-level record of the data sender type exists, so the scheduler and
 * that record are kept in step. Enabling schedules first and then stores the returned job id;
 * disabling unschedules by the stored id and then removes the record. Failures on either path are
 * logged as warnings and not rethrown.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Analytics.DataSender.Scheduler.Abstract;
using OBROVIK.Analytics.DataSender.Senders;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using System;
using System.Collections.Generic;

namespace OBROVIK.Analytics.DataSender.Scheduler
{
    public class DataSenderScheduler : IDataSenderScheduler
    {
        private IClusteredScheduler _clusteredScheduler;
        private ICommonDataAccess _commonDataAccess;
        private ILogger<DataSenderScheduler> _logger;

        public DataSenderScheduler(IClusteredScheduler clusteredScheduler, ICommonDataAccess commonDataAccess)
        {
            if (clusteredScheduler == null)
            {
                throw new ArgumentNullException(nameof(clusteredScheduler));
            }
            if (commonDataAccess == null)
            {
                throw new ArgumentNullException(nameof(commonDataAccess));
            }

            _clusteredScheduler = clusteredScheduler;
            _commonDataAccess = commonDataAccess;
            // Get Logger
            _logger = IoC.Instance().Get<ILogger<DataSenderScheduler>>();
        }

        public bool AreJobsEnabled()
        {
            return _commonDataAccess.GetSystemLevelQuartzJobCount(SystemLevelQuartzJobType.DataSenderJob) > 0;
        }

        public void DisableSenderJobs()
        {
            try
            {
                SystemLevelQuartzJob obrovikDataSenderJob = _commonDataAccess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.DataSenderJob);
                if (obrovikDataSenderJob != null)
                {
                    // Unscheduling goes first, so if it throws, the record stays and
                    // AreJobsEnabled still reports true.
                    _clusteredScheduler.UnscheduleJob<DataSenderJob>(obrovikDataSenderJob.QuartzJobID);
                    _commonDataAccess.RemoveSystemLevelQuartzJob(obrovikDataSenderJob.QuartzJobType);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning("DataSenderScheduler.DisableJobs exception " + ex.ToString());
            }

        }

        public void EnableSenderJobs()
        {
            // Returns when a record already exists, so repeated calls leave a single job.
            if (_commonDataAccess.GetSystemLevelQuartzJobCount(SystemLevelQuartzJobType.DataSenderJob) > 0)
                return;

            // The job reads this key to choose its sender; here it always selects the analytics
            // sender.
            JobArguments jobArguments = new JobArguments()
            {
                Arguments = new Dictionary<string, object>() {
                    { DataSenderSchedulerConstants.SenderAffinityMask, Analytics.DataSender.Senders.SenderAffinityMask.GoogleAnalytics }
                }
            };

            // Runs again every three days.
            JobSchedule jobSchedule = new JobSchedule()
            {
                Type = ScheduleType.Repetitive,
                RepetitionInterval = TimeSpan.FromDays(3)
            };
            try
            {
                string jobId = _clusteredScheduler.ScheduleJob<DataSenderJob>(jobArguments, jobSchedule);
                SystemLevelQuartzJob obrovikDataSenderJob = new SystemLevelQuartzJob()
                {
                    QuartzJobID = jobId,
                    QuartzJobType = SystemLevelQuartzJobType.DataSenderJob
                };
                // Stores the id that ScheduleJob returned, which DisableSenderJobs needs to
                // unschedule the job.
                _commonDataAccess.AddSystemLevelQuartzJob(obrovikDataSenderJob);
            }
            catch (Exception ex)
            {
                _logger.LogWarning("DataSenderScheduler.EnableJobs exception " + ex.ToString());
            }

        }
    }
}
