/*
 * Exercises ClusteredScheduler built without settings, using a job that signals through static
 * fields. One test schedules a one-off job before Start, checks that it is listed, then starts the
 * scheduler and waits for the job to run with its argument. The other schedules a daily repeating
 * job under the System type and unschedules it naming ReservedTaskScheduler, expecting the count
 * to drop from 1 to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using Quartz;
using Xunit;

namespace SyreVo.Tests.Scheduler
{
    public class ClusteredSchedulerTests
    {
        public class SignalJob : IClusteredJob
        {
            public static readonly ManualResetEventSlim Fired = new ManualResetEventSlim();
            public static string Argument;

            public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.System;

            public Task Execute(IJobExecutionContext context)
            {
                // Null-conditional read, so a run without 'key' leaves Argument null rather than
                // throwing.
                Argument = context.JobDetail.JobDataMap.Get("key")?.ToString();
                Fired.Set();
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task JobScheduledBeforeStartFiresWithItsArguments()
        {
            IClusteredScheduler scheduler = new ClusteredScheduler();
            var id = scheduler.ScheduleJob<SignalJob>(
                new JobArguments { Arguments = new Dictionary<string, object> { { "key", "value" } } },
                new JobSchedule { Type = ScheduleType.Once, JobStartTime = DateTime.UtcNow });
            // Single also asserts that exactly one SignalJob is listed, and its key name must
            // equal the id ScheduleJob returned.
            Assert.Equal(id, (await scheduler.GetClusteredJobs<SignalJob>()).Single().Key.Name);

            await scheduler.Start();
            try
            {
                // Ten seconds at most; Fired stays unset if the job never runs.
                Assert.True(SignalJob.Fired.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal("value", SignalJob.Argument);
            }
            finally
            {
                await scheduler.Shutdown();
            }
        }

        [Fact]
        public async Task UnscheduledRepetitiveJobIsGoneWhateverSchedulerTypeIsNamed()
        {
            IClusteredScheduler scheduler = new ClusteredScheduler();
            var id = scheduler.ScheduleJob<SignalJob>(new JobArguments(),
                new JobSchedule { Type = ScheduleType.Repetitive, JobStartTime = DateTime.UtcNow.AddDays(-1).AddMinutes(-1), RepetitionInterval = TimeSpan.FromDays(1) });
            Assert.Equal(1, await scheduler.GetScheduledJobsCount<SignalJob>());

            // The type passed differs from SignalJob's System type; the count of 0 afterwards
            // shows the job is still removed.
            scheduler.UnscheduleJob(id, ClusteredSchedulerType.ReservedTaskScheduler);

            Assert.Equal(0, await scheduler.GetScheduledJobsCount<SignalJob>());
            await scheduler.Shutdown();
        }
    }
}
