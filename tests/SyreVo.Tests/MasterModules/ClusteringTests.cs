/*
 * Checks the clustering controller against gwdb's instance table. The first test records this
 * process's instance, reads it back from the instance list with its ports, and downloads its
 * newest log as a zip nested in a zip. The second runs a real web host on a free loopback port
 * with a recording IHostRestarter, records an instance whose master port is that host, and checks
 * that restarting the instance reaches the host and calls its restarter. Both build the controller
 * directly, outside the MVC pipeline.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.UI.ApiGate;
using OBROVIK.Utility.Communication.ServiceRegistry;
using OBROVIK.DataAccess.Data.Clustering;
using OBROVIK.DataAccess.Data.System;
using OBROVIK.Service.Clustering.Controllers;
using OBROVIK.Service.Clustering.Services;
using OBROVIK.Utility.Clustering;
using OBROVIK.Utility.DomainModel.Clustering;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Utility.Ioc;
using Xunit;

namespace SyreVo.Tests.MasterModules
{
    /// <summary>
    /// OBROVIK.Service.Clustering's clustering controller over gwdb's "ClusterInstance" table and the log folder of the working directory.
    /// </summary>
    [Collection("Database")]
    public class ClusteringTests
    {
        [Fact]
        public void InstanceListShowsThisInstanceAndItsLogsDownloadAsZip()
        {
            var services = new ServiceCollection();
            GwDb.Prepare(services);
            // Becomes the process-wide container, from which the logger factory below is taken.
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            var loggers = IoC.Instance().Get<ILoggerFactory>();
            var instanceManager = new InstanceManager(new SystemDataAccess());
            var dataAccess = new ClusteringDataAccess();
            // what Bootstrapper.OnStarted records for the started process
            dataAccess.AddOrUpdateInstance(new InstanceInfo { InstanceId = instanceManager.InstanceID, Protocol = "http", IpAddress = "127.0.0.1", MasterPort = 18070, ReplicaPort = 18080 });
            var controller = new ClusteringController(loggers.CreateLogger<ClusteringController>(),
                new ClusteringService(loggers.CreateLogger<IClusteringService>(), dataAccess, instanceManager, new LogRetriever()), instanceManager)
            {
                // A directly constructed controller has no HttpContext; this gives it an empty
                // one.
                ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() }
            };

            var list = (InstanceListResponse)Assert.IsType<OkObjectResult>(controller.GetInstanceList()).Value;
            // A second InstanceManager yields the same InstanceID, so the id is fixed for the
            // process, not per object.
            Assert.Equal(new InstanceManager(new SystemDataAccess()).InstanceID, list.CurrentInstanceId);
            Assert.Contains(list.Instances, i => i.InstanceId == list.CurrentInstanceId && i.MasterPort == 18070 && i.ReplicaPort == 18080);

            string log = Path.Combine(Directory.GetCurrentDirectory(), "log", "clustering-test.log");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.WriteAllText(log, "clustering test line");
            // Dated an hour ahead so this file is the newest in log/ and LastN = 1 picks it over
            // any other log there.
            File.SetLastWriteTimeUtc(log, DateTime.UtcNow.AddHours(1));

            var download = Assert.IsType<FileStreamResult>(controller.DownloadInstanceLogs(new DownloadInstanceLogsRequest { Instances = new[] { list.CurrentInstanceId }, LastN = 1 }));
            // The download is an outer zip whose entry <instance id>Logs.zip is itself a zip of
            // that instance's logs.
            using (var package = new ZipArchive(download.FileStream))
            using (var logs = new ZipArchive(package.GetEntry(list.CurrentInstanceId + "Logs.zip").Open()))
            {
                // LastN = 1 leaves exactly one log in the inner zip.
                var entry = Assert.Single(logs.Entries);
                Assert.Equal("clustering-test.log", entry.Name);
                Assert.Equal("clustering test line", new StreamReader(entry.Open()).ReadToEnd());
            }
            File.Delete(log);
        }

        [Fact]
        public async Task RestartInstancesReachesTheInstanceMasterWhichRestartsItsHost()
        {
            var services = new ServiceCollection();
            GwDb.Prepare(services);
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            var loggers = IoC.Instance().Get<ILoggerFactory>();

            var restarter = new RecordingRestarter();
            var builder = WebApplication.CreateBuilder();
            // Port 0 lets the OS choose a free port; the actual one is read back from
            // IServerAddressesFeature after start.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            builder.Services.AddSingleton<IHostRestarter>(restarter);
            // Loads the controllers of ServiceRegistryController's assembly; the test host defines
            // none of its own.
            builder.Services.AddControllers().AddApplicationPart(typeof(ServiceRegistryController).Assembly);
            AuthenticationMiddleware.ConfigureAuthentication(builder.Services);
            await using var master = builder.Build();
            // Authentication and authorization are added before MapControllers, the order ASP.NET
            // Core needs for them to apply to the mapped endpoints.
            master.UseAuthentication();
            master.UseAuthorization();
            master.MapControllers();
            await master.StartAsync();
            var port = new Uri(master.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port;

            var dataAccess = new ClusteringDataAccess();
            // Carrying the port in the id keeps it apart from the current instance's id.
            var instanceId = "restart-test-" + port;
            // MasterPort is the test host's port, so the restart request is sent to it.
            dataAccess.AddOrUpdateInstance(new InstanceInfo { InstanceId = instanceId, Protocol = "http", IpAddress = "127.0.0.1", MasterPort = port, ReplicaPort = 18080 });
            var instanceManager = new InstanceManager(new SystemDataAccess());
            var controller = new ClusteringController(loggers.CreateLogger<ClusteringController>(),
                new ClusteringService(loggers.CreateLogger<IClusteringService>(), dataAccess, instanceManager, new LogRetriever()), instanceManager);

            // RestartInstances answers true at once; the test then waits up to 10 s for the
            // recorder and fails if the delay finishes first.
            Assert.True((bool)Assert.IsType<OkObjectResult>(controller.RestartInstances(new HaltInstanceRequest { InstanceIds = new[] { instanceId } })).Value);
            Assert.Same(restarter.Restarted.Task, await Task.WhenAny(restarter.Restarted.Task, Task.Delay(10000)));
            dataAccess.HaltInstance(new[] { instanceId }, false);
            await master.StopAsync();
        }

        private class RecordingRestarter : IHostRestarter
        {
            /// <summary>
            /// Completed by the first Restart; TrySetResult leaves it unchanged on later calls
            /// instead of throwing.
            /// </summary>
            public TaskCompletionSource Restarted { get; } = new TaskCompletionSource();

            public void Restart() => Restarted.TrySetResult();
        }
    }
}
