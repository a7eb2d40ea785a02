/*
 * Contract for scheduling Quartz jobs of IClusteredJob types, each grouped by its
 * ClusteredSchedulerType: schedule a job and get its id, unschedule one or many by id, list or
 * count jobs of a type, and start or stop the scheduler.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OBROVIK.Utility.Scheduler.Environment.Models;
using Quartz;

namespace OBROVIK.Utility.Scheduler.Environment.Abstract
{
    public interface IClusteredScheduler
    {
        /// <summary>Schedules a job and returns its id (the Quartz job name).</summary>
        string ScheduleJob<TJob>(JobArguments arguments, JobSchedule schedule) where TJob : IClusteredJob, new();

        void UnscheduleJob<TJob>(string jobId) where TJob : IClusteredJob, new();

        void UnscheduleJob(string jobId, ClusteredSchedulerType schedulerType);

        void UnscheduleJobs<TJob>(IEnumerable<string> jobIds) where TJob : IClusteredJob, new();

        Task<IEnumerable<IJobDetail>> GetClusteredJobs<TJob>(ClusteredSchedulerType? schedulerType = null) where TJob : IClusteredJob, new();

        Task<int> GetScheduledJobsCount<TJob>() where TJob : IClusteredJob, new();

        /// <summary>
        /// Scheduled jobs fire only once Start has run.
        /// </summary>
        Task Start();

        Task Shutdown();
    }
}
