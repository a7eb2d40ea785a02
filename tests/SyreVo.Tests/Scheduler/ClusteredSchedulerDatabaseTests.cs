/*
 * Checks that a Quartz job stored in gwdb through ClusteredScheduler outlives its scheduler. One
 * instance schedules a one-off job and shuts down without starting, and a second instance built
 * from the same settings lists the job and fires it. Before and after the run,
 * DataCleanerDataAccess.ClearQuartzJobs shows that it drops job details with no trigger but keeps
 * a job whose trigger is still pending. The job reports back through static fields, because Quartz
 * creates its own job instance for each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using OBROVIK.DataAccess.Data.DataCleaner;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using Quartz;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.Scheduler
{
    /// <summary>
    /// The scheduler on the job store of conf/appsettings.json "Quartz" in gwdb: a job outlives the scheduler that scheduled it.
    /// </summary>
    [Collection("Database")]
    public class ClusteredSchedulerDatabaseTests
    {
        public class StoredJob : IClusteredJob
        {
            /// <summary>
            /// Set when the job runs; the test waits on it with a timeout.
            /// </summary>
            public static readonly ManualResetEventSlim Fired = new ManualResetEventSlim();
            public static List<string> DeviceIds;

            public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.DeviceDataJobScheduler;

            public Task Execute(IJobExecutionContext context)
            {
                // Keeps the list the job data carried; the later comparison with d1 and d2 shows
                // it round-trips through the store.
                DeviceIds = context.JobDetail.JobDataMap.Get("DeviceIds") as List<string>;
                Fired.Set();
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task JobScheduledBeforeARestartFiresInTheNextSchedulerAndTheCleanerKeepsItUntilItHasRun()
        {
            var services = new ServiceCollection();
            string db = GwDb.Prepare(services);
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            var conf = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../conf/appsettings.json")));
            // The GwDb connection string and the Quartz section of the shared configuration, so
            // both schedulers work on the same persistent store.
            var appSettings = Options.Create(new AppSettings { ConnectionString = db, QuartzSettings = conf["Quartz"].ToObject<Dictionary<string, string>>() });

            // Never started, so the job scheduled for now cannot fire before Shutdown; the trigger
            // count of 1 then shows the trigger was written to QRTZ_TRIGGERS.
            IClusteredScheduler first = new ClusteredScheduler(appSettings);
            string id = first.ScheduleJob<StoredJob>(new JobArguments { Arguments = new Dictionary<string, List<string>> { { "DeviceIds", new List<string> { "d1", "d2" } } } },
                new JobSchedule { Type = ScheduleType.Once, JobStartTime = DateTime.UtcNow });
            await first.Shutdown();
            Assert.Equal(1, Convert.ToInt32(GwDb.Scalar(db, "SELECT COUNT(*) FROM QRTZ_TRIGGERS WHERE JOB_NAME = @id", ("id", id))));

            // An extra job detail with no trigger, for the cleaner to remove.
            GwDb.Scalar(db, "INSERT INTO QRTZ_JOB_DETAILS (SCHED_NAME, JOB_NAME, JOB_GROUP, JOB_CLASS_NAME, IS_DURABLE, IS_NONCONCURRENT, IS_UPDATE_DATA, REQUESTS_RECOVERY) "
                + "VALUES ('cleaner-test', 'orphan', 'System', 'none', TRUE, FALSE, FALSE, FALSE)");
            new DataCleanerDataAccess().ClearQuartzJobs();
            // LIST joins the matching names; getting exactly id shows 'orphan' was removed and the
            // pending job kept, since both left would give two names.
            Assert.Equal(id, GwDb.Scalar(db, "SELECT LIST(JOB_NAME) FROM QRTZ_JOB_DETAILS WHERE JOB_NAME IN ('orphan', @id)", ("id", id)));

            IClusteredScheduler second = new ClusteredScheduler(appSettings);
            try
            {
                // Listed by the new instance before it starts, so the listing comes from the
                // store.
                Assert.Contains(id, (await second.GetClusteredJobs<StoredJob>()).Select(x => x.Key.Name));
                await second.Start();
                Assert.True(StoredJob.Fired.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(new List<string> { "d1", "d2" }, StoredJob.DeviceIds);
                // once fired, the job stays listed until the cleaner clears jobs left without a trigger
                for (int i = 0; i < 100 && Convert.ToInt32(GwDb.Scalar(db, "SELECT COUNT(*) FROM QRTZ_TRIGGERS WHERE JOB_NAME = @id", ("id", id))) > 0; i++)
                {
                    // Up to 100 checks at 100 ms each, about ten seconds, for the fired trigger to
                    // leave QRTZ_TRIGGERS.
                    await Task.Delay(100);
                }
                Assert.Contains(id, (await second.GetClusteredJobs<StoredJob>()).Select(x => x.Key.Name));
                new DataCleanerDataAccess().ClearQuartzJobs();
                Assert.DoesNotContain(id, (await second.GetClusteredJobs<StoredJob>()).Select(x => x.Key.Name));
            }
            finally
            {
                // In finally, so a failed assert does not leave the second scheduler running.
                await second.Shutdown();
            }
        }
    }
}
