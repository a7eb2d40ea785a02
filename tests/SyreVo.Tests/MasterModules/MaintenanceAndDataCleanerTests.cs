/*
 * Runs the maintenance and data-cleaner Quartz jobs directly over gwdb, each with an execution
 * context built by Fire. The maintenance test hosts a service registry and a listener route on a
 * local web app, registers the listener for maintenance events, and checks that the job's event
 * arrives there and that its stored timestamp moves forward. The cleaner test seeds old and recent
 * rows, duplicate temporary operations and completed and open device alerts, runs the job once and
 * checks what remains.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Common;
using OBROVIK.DataAccess.Data.Common.Model;
using OBROVIK.Service.Maintenance;
using OBROVIK.Service.Maintenance.Abstract;
using OBROVIK.Service.Maintenance.Scheduler;
using OBROVIK.Service.Notifications;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.Communication.Clients;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.ServiceRegistry;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.DomainModel.Maintenance;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
using SyreVo.Service.DataCleaner.Activation;
using SyreVo.Service.DataCleaner.Scheduler;
using Xunit;

namespace SyreVo.Tests.MasterModules
{
    /// <summary>
    /// OBROVIK.Service.Maintenance's maintenance job and SyreVo.Service.DataCleaner's data-cleaner job, run as the scheduler runs them, over gwdb.
    /// </summary>
    [Collection("Database")]
    public class MaintenanceAndDataCleanerTests
    {
        /// <summary>
        /// Builds the context a scheduler would pass: a job detail of the job's own type carrying
        /// the data map and a trigger fired now, with no scheduler. Callers pass a second instance
        /// of the job here and execute the first, so the context's job is a different object from
        /// the one run.
        /// </summary>
        private static IJobExecutionContext Fire(IJob job, JobDataMap data)
        {
            var detail = JobBuilder.Create(job.GetType()).UsingJobData(data).Build();
            var trigger = (IOperableTrigger)TriggerBuilder.Create().StartNow().Build();
            return new JobExecutionContextImpl(null, new TriggerFiredBundle(detail, trigger, null, false, DateTimeOffset.UtcNow, null, null, null), job);
        }

        [Fact]
        public async Task MaintenanceJobReportsItsEventToTheNotificationService()
        {
            var received = new BlockingCollection<string>();
            var builder = WebApplication.CreateBuilder();
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Services.AddControllers().AddNewtonsoftJson().AddApplicationPart(typeof(ServiceRegistryController).Assembly);
            // A factory, so the registry client is fetched from the static IoC only when first
            // resolved, after IoC.CreateIoC below has built it.
            builder.Services.AddSingleton(sp => IoC.Instance().Get<IRegistryClient>());
            await using var app = builder.Build();
            app.MapControllers();
            // Every POST body sent to the listener's notify route is queued for the assertions.
            app.MapPost("/listener/events/notify", async (HttpContext context) => received.Add(await new StreamReader(context.Request.Body).ReadToEndAsync()));
            await app.StartAsync();
            var hostUrl = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();

            var services = new ServiceCollection();
            string connectionString = GwDb.Prepare(services);
            // Both URLs point at the local web app, which serves the registry controllers and the
            // listener route.
            services.AddSingleton<IRegistryClient>(new RegistryClient(hostUrl, hostUrl));
            services.AddSingleton<ICommonDataAccess, CommonDataAccess>();
            services.AddSingleton<IMaintenanceService, MaintenanceService>();
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            ServiceActivator.RegisterDescriptors(new[] { typeof(NotificationsServiceDescriptor).Assembly });
            // Registers a service named listener for Maintenance events, the name the notify route
            // above is mapped under.
            await IoC.Instance().Get<IRegistryClient>().RegisterService("listener", ServiceName.Clustering, new OperationType[0], new[] { ApplicationEventType.Maintenance });
            var commonDataAccess = IoC.Instance().Get<ICommonDataAccess>();
            // Any leftover DataLakeMaintenance record is removed; the new one is dated 30 days
            // back so a timestamp within five minutes after the run shows the job updated it.
            commonDataAccess.RemoveSystemLevelQuartzJob(SystemLevelQuartzJobType.DataLakeMaintenance);
            commonDataAccess.AddSystemLevelQuartzJob(new SystemLevelQuartzJob { QuartzJobType = SystemLevelQuartzJobType.DataLakeMaintenance, QuartzJobID = "maintenance-test", Timestamp = DateTime.UtcNow.AddDays(-30) });

            // The data map tells the job which maintenance level to run.
            await new MaintenanceJob().Execute(Fire(new MaintenanceJob(), new JobDataMap { { MaintenanceSchedulerConstants.MaintenanceLevelKey, MaintenanceLevel.DataLakeMaintenance } }));

            // Waits up to 10 s for the event; TryTake returns false on timeout.
            Assert.True(received.TryTake(out string body, TimeSpan.FromSeconds(10)));
            var applicationEvent = JsonConvert.DeserializeObject<ApplicationEvent>(body);
            Assert.Equal(ApplicationEventType.Maintenance, applicationEvent.EventType);
            // EventArgs.Value holds the event arguments as JSON, deserialized again to read the
            // level.
            Assert.Equal(MaintenanceLevel.DataLakeMaintenance, JsonConvert.DeserializeObject<MaintenanceEventModel>(applicationEvent.EventArgs.Value).Level);
            Assert.True(commonDataAccess.GetSystemLevelQuartzJob(SystemLevelQuartzJobType.DataLakeMaintenance).Timestamp > DateTime.UtcNow.AddMinutes(-5));
            commonDataAccess.RemoveSystemLevelQuartzJob(SystemLevelQuartzJobType.DataLakeMaintenance);
            await app.StopAsync();
        }

        [Fact]
        public async Task DataCleanerJobDeletesOldRowsAndKeepsRecentOnes()
        {
            var services = new ServiceCollection();
            string db = GwDb.Prepare(services);
            // Adds the data cleaner's registrations, then a clustered scheduler and the device
            // data access, to the same container.
            new DataCleanerServiceActivator().Initialize(services);
            services.AddSingleton<IClusteredScheduler, ClusteredScheduler>();
            services.AddSingleton<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess, SyreVo.DataAccess.Data.Device.DeviceDataAccess>();
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));

            // Emptied first so the LIST and COUNT checks below see only rows this test inserts;
            // tasks are removed only by the cleaner-test name prefix.
            foreach (string table in new[] { "Notification", "Operations", "TempOperations", "DeviceAlerts" })
            {
                GwDb.Scalar(db, $"DELETE FROM \"{table}\"");
            }
            GwDb.Scalar(db, "DELETE FROM \"Tasks\" WHERE \"task_name\" STARTING WITH 'cleaner-test'");
            // One notification and one finished task with one operation each, 40 and 2 days old:
            // the old ones should be deleted, the recent kept.
            foreach (var (title, age) in new[] { ("old", 40.0), ("recent", 2.0) })
            {
                GwDb.Scalar(db, "INSERT INTO \"Notification\"(\"event_type\",\"importance\",\"title\",\"created_time\") VALUES(1,1,@title,@time)", ("title", title), ("time", DateTime.UtcNow.AddDays(-age)));
                // RETURNING yields the new task_id, which links the operation inserted next to its
                // task.
                int taskId = Convert.ToInt32(GwDb.Scalar(db, "INSERT INTO \"Tasks\"(\"task_name\",\"task_type\",\"status_id\",\"create_time\",\"finish_time\",\"taskJsonDefinition\") VALUES(@name,0,2,@time,@time,'{}') RETURNING \"task_id\"",
                    ("name", "cleaner-test-" + title), ("time", DateTime.UtcNow.AddDays(-age))));
                GwDb.Scalar(db, "INSERT INTO \"Operations\"(\"task_id\",\"target\",\"operation_type\") VALUES(@taskId,@target,1)", ("taskId", taskId), ("target", title));
            }
            foreach (string target in new[] { "10.0.0.1", "10.0.0.1", "10.0.0.2" })
            {
                GwDb.Scalar(db, "INSERT INTO \"TempOperations\"(\"task_id\",\"target\",\"operation_type\") VALUES(1,@target,1)", ("target", target));
            }
            // One completed and one open alert for the same device.
            GwDb.Scalar(db, "INSERT INTO \"DeviceAlerts\"(\"device_id\",\"is_completed\") VALUES('d1',1)");
            GwDb.Scalar(db, "INSERT INTO \"DeviceAlerts\"(\"device_id\",\"is_completed\") VALUES('d1',0)");

            await new DataCleanerJob().Execute(Fire(new DataCleanerJob(), new JobDataMap()));

            // LIST joins the remaining titles, so "recent" alone means only the recent row
            // survived.
            Assert.Equal("recent", GwDb.Scalar(db, "SELECT LIST(\"title\") FROM \"Notification\""));
            Assert.Equal("recent", GwDb.Scalar(db, "SELECT LIST(\"target\") FROM \"Operations\""));
            Assert.Equal(2, Convert.ToInt32(GwDb.Scalar(db, "SELECT COUNT(*) FROM \"TempOperations\"")));
            Assert.Equal(1, Convert.ToInt32(GwDb.Scalar(db, "SELECT COUNT(*) FROM \"TempOperations\" WHERE \"target\"='10.0.0.1'")));
            // The completed alert is removed and the open one remains.
            Assert.Equal(0, Convert.ToInt32(GwDb.Scalar(db, "SELECT COUNT(*) FROM \"DeviceAlerts\" WHERE \"is_completed\"=1")));
            Assert.Equal(1, Convert.ToInt32(GwDb.Scalar(db, "SELECT COUNT(*) FROM \"DeviceAlerts\"")));
        }
    }
}
