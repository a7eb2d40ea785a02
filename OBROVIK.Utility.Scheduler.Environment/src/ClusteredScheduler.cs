/*
 * Builds one Quartz scheduler from the application settings and wraps it. Each job gets a new GUID
 * name in the group named by its job type's Scheduler value, is stored durably and paired with a
 * trigger made from a JobSchedule. Lookup and removal scan the job keys of every group, matching
 * by job name or by job type. The synchronous methods block on Quartz's async calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using OBROVIK.Utility.Clustering;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;

namespace OBROVIK.Utility.Scheduler.Environment
{
    /// <summary>
    /// Quartz scheduler of the process; each job runs in the group of its ClusteredSchedulerType.
    /// Jobs can be scheduled before Start; they fire once it is started.
    /// With a database, the job store of the QuartzSettings (conf/appsettings.json "Quartz") keeps the jobs in it.
    /// </summary>
    public class ClusteredScheduler : IClusteredScheduler
    {
        private readonly IScheduler _scheduler;

        /// <summary>
        /// Both dependencies are optional; with neither, the properties hold only a unique instance
        /// name and an AUTO id, so Quartz uses its default in-memory store.
        /// </summary>
        public ClusteredScheduler(IOptions<AppSettings> appSettings = null, IInstanceManager instanceManager = null)
        {
            AppSettings settings = appSettings?.Value;
            // True only when a non-empty connection string is configured.
            bool database = !string.IsNullOrEmpty(settings?.ConnectionString);
            var properties = new NameValueCollection();
            // Null settings or missing QuartzSettings iterate an empty dictionary.
            foreach (var setting in settings?.QuartzSettings ?? new Dictionary<string, string>())
            {
                // without a database the jobs stay in memory
                if (database || !(setting.Key.StartsWith("quartz.jobStore.") || setting.Key.StartsWith("quartz.dataSource.")))
                {
                    properties[setting.Key] = setting.Value;
                }
            }
            // A job store data source key survives the filter only when database is true, so
            // settings and its connection string are non-null in this branch.
            if (properties["quartz.jobStore.dataSource"] != null)
            {
                // one scheduler per program (the types of its jobs load there), clustered by the instance id
                properties["quartz.dataSource." + properties["quartz.jobStore.dataSource"] + ".connectionString"] = settings.ConnectionString;
                // Every process of the same entry assembly gets the same scheduler name, so they
                // share the jobs stored under it.
                properties["quartz.scheduler.instanceName"] = Assembly.GetEntryAssembly()?.GetName().Name ?? "ClusteredScheduler";
                // AUTO lets Quartz generate an id when there is no instance manager.
                properties["quartz.scheduler.instanceId"] = instanceManager?.InstanceID ?? "AUTO";
            }
            else
            {
                // A GUID suffix keeps each in-memory scheduler distinct, since StdSchedulerFactory
                // hands back an already registered scheduler of the same name.
                properties["quartz.scheduler.instanceName"] = "ClusteredScheduler-" + Guid.NewGuid().ToString("N");
                properties["quartz.scheduler.instanceId"] = "AUTO";
            }
            // Blocks on the async factory call inside the constructor.
            _scheduler = new StdSchedulerFactory(properties).GetScheduler().GetAwaiter().GetResult();
        }

        public Task Start() => _scheduler.Start();

        /// <summary>
        /// Passing false means Shutdown does not wait for running jobs to complete.
        /// </summary>
        public Task Shutdown() => _scheduler.Shutdown(false);

        public string ScheduleJob<TJob>(JobArguments arguments, JobSchedule schedule) where TJob : IClusteredJob, new()
        {
            // A TJob instance is created only to read its Scheduler, whose name becomes the job
            // group; the GUID name is the id returned to the caller.
            var job = JobBuilder.Create<TJob>()
                .WithIdentity(Guid.NewGuid().ToString(), new TJob().Scheduler.ToString())
                .UsingJobData(arguments?.Arguments != null ? new JobDataMap(arguments.Arguments) : new JobDataMap())
                .StoreDurably() // a job that has run stays listed (with its arguments) until it is unscheduled
                .Build();
            // Blocks until Quartz has stored the job together with its trigger.
            _scheduler.ScheduleJob(job, CreateTrigger(schedule)).GetAwaiter().GetResult();
            return job.Key.Name;
        }

        public void UnscheduleJob<TJob>(string jobId) where TJob : IClusteredJob, new()
        {
            // Forwards TJob's scheduler type; the overload it calls matches by job name only.
            UnscheduleJob(jobId, new TJob().Scheduler);
        }

        public void UnscheduleJob(string jobId, ClusteredSchedulerType schedulerType)
        {
            // a job id is unique over all groups: look it up by name, whatever group the caller names
            foreach (var key in _scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup()).GetAwaiter().GetResult().Where(x => x.Name == jobId))
            {
                // Deleting a job in Quartz also removes its triggers.
                _scheduler.DeleteJob(key).GetAwaiter().GetResult();
            }
        }

        public void UnscheduleJobs<TJob>(IEnumerable<string> jobIds) where TJob : IClusteredJob, new()
        {
            // ToList reads the ids once before any job is deleted.
            foreach (var jobId in jobIds.ToList())
            {
                UnscheduleJob<TJob>(jobId);
            }
        }

        /// <summary>
        /// Scans every group and keeps jobs whose type is exactly TJob, so a subclass of TJob is
        /// not listed.
        /// </summary>
        public async Task<IEnumerable<IJobDetail>> GetClusteredJobs<TJob>(ClusteredSchedulerType? schedulerType = null) where TJob : IClusteredJob, new()
        {
            var result = new List<IJobDetail>();
            foreach (var key in await _scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup()))
            {
                // GetJobDetail returns null for a key deleted between listing and lookup.
                var detail = await _scheduler.GetJobDetail(key);
                if (detail != null && detail.JobType == typeof(TJob))
                {
                    result.Add(detail);
                }
            }
            return result;
        }

        public async Task<int> GetScheduledJobsCount<TJob>() where TJob : IClusteredJob, new()
        {
            // Counts stored job details, not triggers, so durable jobs that have already run still
            // count.
            return (await GetClusteredJobs<TJob>()).Count();
        }

        private static ITrigger CreateTrigger(JobSchedule schedule)
        {
            var now = DateTimeOffset.Now;
            // A default JobStartTime means now; otherwise the DateTimeOffset constructor reads its
            // Kind, treating Unspecified as local.
            var start = schedule.JobStartTime == default(DateTime) ? now : new DateTimeOffset(schedule.JobStartTime);
            var interval = schedule.RepetitionInterval;
            var builder = TriggerBuilder.Create();
            switch (schedule.Type)
            {
                case ScheduleType.Repetitive:
                case ScheduleType.Hourly:
                    // Repetitive and Hourly fall back to one hour when no positive interval is
                    // given.
                    if (interval <= TimeSpan.Zero)
                    {
                        interval = TimeSpan.FromHours(1);
                    }
                    builder.WithSimpleSchedule(x => x.WithInterval(interval).RepeatForever());
                    break;
                case ScheduleType.Daily:
                    // Daily ignores RepetitionInterval and repeats every 24 hours from start.
                    interval = TimeSpan.FromDays(1);
                    builder.WithSimpleSchedule(x => x.WithInterval(interval).RepeatForever());
                    break;
                case ScheduleType.Weekly:
                    // Uses start's local hour and minute in a cron schedule and returns early,
                    // skipping StartAt; without DayOfWeeks it runs on start's weekday, e.g. a
                    // Tuesday 09:30 start gives every Tuesday at 09:30.
                    var local = start.LocalDateTime;
                    var days = schedule.DayOfWeeks != null && schedule.DayOfWeeks.Length > 0 ? schedule.DayOfWeeks : new[] { local.DayOfWeek };
                    return builder.WithSchedule(CronScheduleBuilder.AtHourAndMinuteOnGivenDaysOfWeek(local.Hour, local.Minute, days)).Build();
                case ScheduleType.Monthly:
                    // Steps by calendar months from start and is left out of the catch-up below.
                    builder.WithCalendarIntervalSchedule(x => x.WithIntervalInMonths(1));
                    break;
                default:
                    // Once, and any value not listed, fires a single time at start, even a past
                    // one.
                    return builder.StartAt(start).Build();
            }
            // a periodic job whose first time has passed runs at its next time, not at once
            if (start < now && interval > TimeSpan.Zero && schedule.Type != ScheduleType.Monthly)
            {
                // Moves start forward by whole intervals to the first time at or after now: start
                // 10:00, interval 1 h, now 12:30 gives ceil(2.5) = 3, so 13:00.
                start = start.AddTicks(interval.Ticks * (long)Math.Ceiling((now - start).Ticks / (double)interval.Ticks));
            }
            return builder.StartAt(start).Build();
        }
    }
}
