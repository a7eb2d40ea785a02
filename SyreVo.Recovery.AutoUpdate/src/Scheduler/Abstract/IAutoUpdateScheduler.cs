using System;

namespace SyreVo.Recovery.AutoUpdate.Scheduler.Abstract
{
    public interface IAutoUpdateScheduler
    {
        /// <summary>
        /// Schedules a new update job for the new version
        /// of the agent.
        /// </summary>
        /// <param name="jobStartDateTime">Datetime of when new job should be scheduled</param>
        /// <returns>If successful, you will get the new job id as a return value. Otherwise, null</returns>
       
        string ScheduleAutoUpdateJob(DateTime jobStartDateTime);

        /// <summary>
        /// Cancels previously scheduled update jobs
        /// </summary>
        /// <param name="jobIds">Update jobs that were previously scheduled</param>
        void CancelAutoUpdateJob(string[] jobIds);

        /// <summary>
        /// Schedules a new sync job with DORDALIX to get package updates
        /// </summary>
        /// <returns>If successful, you will get the new job id as a return value. Otherwise, null</returns>
        string ScheduleDORDALIXSyncJob();
    }
}
