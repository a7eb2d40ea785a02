/*
 * Drives the local-agent management controller over gwdb: discovering a host by address, listing
 * it, installing the agent on it, refusing an address with no Windows host, and storing host
 * credentials. Controller() registers the services, empties the Host table, rebuilds the database
 * if that fails, and makes sure the LDA.zip package sits under the working directory before
 * returning a controller. Execute runs one operation through that controller and unwraps its
 * result.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging.Abstractions;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Manager;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.LocalAgentManagement;
using SyreVo.Service.LocalAgentManagement.Controllers;
using SyreVo.Service.LocalAgentManagement.Services.Abstract;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList;
using SyreVo.Worker.LocalAgentManagement.Service.Abstract;
using Xunit;

namespace SyreVo.Tests.LocalAgent
{
    /// <summary>
    /// SyreVo.Service.LocalAgentManagement/SyreVo.Worker.LocalAgentManagement over gwdb: the discovery, install and credential jobs as the worker endpoint and the API run them; the Windows
    /// host is this machine through the WMI stand-in (stubs/System.Management).
    /// </summary>
    [Collection("Database")]
    public class LocalAgentManagementTests
    {
        private static LocalAgentManagementController Controller()
        {
            Action<IServiceCollection> register = services =>
            {
                // Each type in these three assemblies that carries ImplementationOfAttribute
                // becomes a singleton for the service type it names; TryAddSingleton keeps the
                // first registration when two types name the same service.
                foreach (Type type in new[] { typeof(LocalAgentManagementDataAccess), typeof(ILocalAgentManagementService), typeof(ILocalAgentManagementWorkerService) }
                    .SelectMany(t => t.Assembly.GetTypes()))
                {
                    ImplementationOfAttribute implementationOf = type.GetCustomAttribute<ImplementationOfAttribute>();
                    if (implementationOf != null)
                        services.TryAddSingleton(implementationOf.ServiceType, type);
                }
            };
            // Reuses the settings tests' gwdb set-up with these registrations; it returns the
            // connection string used below.
            string connectionString = Settings.SettingsControllerTests.UseGwdb(register);
            try
            {
                using (var connection = new FbConnection(connectionString))
                {
                    connection.Open();
                    // Each test starts with no hosts, which the zero count in
                    // AddressThatIsNoWindowsHostIsNotAdded and the single-host check rely on.
                    new FbCommand("DELETE FROM \"Host\"", connection).ExecuteNonQuery();
                }
            }
            catch (FbException)
            {
                // gwdb made before the local-agent tables: made again from the schema
                FbConnection.ClearAllPools();
                // Pools are cleared first so no pooled connection is still attached when the
                // database is dropped.
                FbConnection.DropDatabase(connectionString);
                Settings.SettingsControllerTests.UseGwdb(register);
            }

            // Makes sure localagent/LDA.zip exists under the working directory, copying it from
            // the nearest directory at or above the build output that has one.
            string package = Path.Combine(Directory.GetCurrentDirectory(), "localagent", "LDA.zip");
            if (!File.Exists(package))
            {
                string root = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "localagent", "LDA.zip")))
                    root = Path.GetDirectoryName(root.TrimEnd('/'));
                Directory.CreateDirectory(Path.GetDirectoryName(package));
                File.Copy(Path.Combine(root, "localagent", "LDA.zip"), package);
            }

            // The services come from the IoC container that UseGwdb built; the last constructor
            // argument is null.
            return new LocalAgentManagementController(ServiceRequestWorkerManager.Instance, NullLogger<LocalAgentManagementController>.Instance,
                IoC.Instance().Get<ILocalAgentManagementService>(), IoC.Instance().Get<ILocalAgentManagementWorkerService>(), null);
        }

        /// <summary>
        /// ExecuteOperation answers with a JsonResult whose value is the operation's result; the
        /// casts throw if it returns anything else.
        /// </summary>
        private static async Task<OperationExecutionResult> Execute(LocalAgentManagementController controller, OperationType type, string target)
        {
            return (OperationExecutionResult)((JsonResult)await controller.ExecuteOperation(new OperationDetails { OperationType = type, Target = target })).Value;
        }

        [Fact]
        public async Task HostOfThisMachineIsDiscoveredListedAndGetsTheAgent()
        {
            LocalAgentManagementController controller = Controller();

            OperationExecutionResult discovered = await Execute(controller, OperationType.DiscoverHosts, "127.0.0.1");
            Assert.Equal(OperationExecutionStatus.Completed, discovered.Status);
            // Where = "127.0" filters the first page of ten; since Controller() emptied the Host
            // table, exactly one host is expected.
            var hosts = (HostList)((ObjectResult)controller.GetHostList(new GetHostListDetails { PageNumber = 1, HostsPerPage = 10, Where = "127.0" })).Value;
            HostViewModel host = Assert.Single(hosts.Hosts);
            Assert.Equal("127.0.0.1", host.IpAddress);

            // Installation targets the host by the HostId the list returned, not by its address.
            OperationExecutionResult installed = await Execute(controller, OperationType.InstallLocalAgent, host.HostId);
            Assert.Equal(OperationStatusInfo.Success, installed.StatusInfo);
            Assert.Equal(OperationExecutionStatus.Completed, installed.Status);
        }

        [Fact]
        public async Task AddressThatIsNoWindowsHostIsNotAdded()
        {
            LocalAgentManagementController controller = Controller();
            controller.SetCredentials(new HostCredentials { Username = "tester", Password = "secret", IsPasswordChanged = true });

            OperationExecutionResult result = await Execute(controller, OperationType.DiscoverHosts, "127.0.0.2");

            // A failed discovery reports both Error_WmiUnavailable and Failed, and adds no row:
            // the unfiltered total stays 0.
            Assert.Equal(OperationStatusInfo.Error_WmiUnavailable, result.StatusInfo);
            Assert.Equal(OperationExecutionStatus.Failed, result.Status);
            Assert.Equal(0, ((HostList)((ObjectResult)controller.GetHostList(new GetHostListDetails { PageNumber = 1, HostsPerPage = 10 })).Value).TotalHostsCount);
        }

        [Fact]
        public void CredentialsComeBackWithoutPasswordAndKeepItWhenUnchanged()
        {
            LocalAgentManagementController controller = Controller();

            Assert.IsType<OkResult>(controller.SetCredentials(new HostCredentials { Username = "tester", Password = "secret", IsPasswordChanged = true, DomainName = "WORKGROUP" }));
            // An empty password with IsPasswordChanged true is refused with 400 Bad Request.
            Assert.IsType<BadRequestObjectResult>(controller.SetCredentials(new HostCredentials { Username = "tester", Password = "", IsPasswordChanged = true }));
            // With IsPasswordChanged false and no password, the username and domain are replaced
            // while the stored password is kept.
            Assert.IsType<OkResult>(controller.SetCredentials(new HostCredentials { Username = "other", IsPasswordChanged = false, DomainName = "WORKGROUP" }));

            var read = (HostCredentials)((ObjectResult)controller.GetCredentials()).Value;
            Assert.Equal("other", read.Username);
            // GetCredentials hands back no password, while the data access layer still holds the
            // one set first.
            Assert.Null(read.Password);
            Assert.Equal("secret", IoC.Instance().Get<ILocalAgentManagementDataAccess>().GetCredentials().Password);
        }
    }
}
