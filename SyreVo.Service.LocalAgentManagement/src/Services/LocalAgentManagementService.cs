/*
 * Turns discovery, installation and uninstallation requests into persistent task-manager tasks,
 * and reads their progress and stored host data back. Discovery gathers targets from up to four
 * sources and merges them without duplicates: local subnets plus WS-Discovery replies when a
 * domain is given, and explicit host names, addresses and address ranges. It then schedules one
 * DiscoverHosts task, whose id the caller later passes to the status methods. Installation first
 * asks the device gateway for the agent update state, and both install paths log failures and
 * return null. Host lists, credentials and the active task come straight from the data access
 * layer.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using SyreVo.Service.LocalAgentManagement.Services.Abstract;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.LocalAgentManagement;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Installation;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Ioc;
using System.Net.NetworkInformation;
using OBROVIK.Utility.Common.Security.Logger;
using System.Collections.Concurrent;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.Communication.Helpers;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication;

namespace SyreVo.Service.LocalAgentManagement.Services
{
    [ImplementationOf(typeof(ILocalAgentManagementService))]
    internal class LocalAgentManagementService : ILocalAgentManagementService
    {
        private readonly ILogger<LocalAgentManagementService> logger;
        private readonly ILocalAgentManagementDataAccess dataAccess;
        private const uint maxNetworkSize = 0xFFFFFF00;

        public LocalAgentManagementService(ILocalAgentManagementDataAccess dataAccess, ILogger<LocalAgentManagementService> logger)
        {
            this.logger = logger;
            this.dataAccess = dataAccess;
        }

        /// <summary>
        /// The task manager and registry clients are resolved from the container lazily, on first
        /// use rather than at construction, and the same instance is reused after that.
        /// </summary>
        private readonly Lazy<ITaskManagerClient> lazyTaskClient = IoC.Instance().GetLazy<ITaskManagerClient>();
        private ITaskManagerClient taskManagerClient => lazyTaskClient.Value;

        private readonly Lazy<IRegistryClient> lazyServiceRegistry = IoC.Instance().GetLazy<IRegistryClient>();
        private IRegistryClient serviceRegistry => lazyServiceRegistry.Value;

        /// <summary>
        /// Combines the task manager's progress with the host counts the data layer stored for this
        /// task. Previously discovered is derived: 10 total with 3 new gives 7 previously known.
        /// </summary>
        public async Task<DiscoveryStatus> GetDiscoveryStatus(int taskId)
        {
            var status = new DiscoveryStatus()
            {
                StatusResult = await this.taskManagerClient.CheckTaskProgress(taskId)
            };

           var hostsDetails = dataAccess.GetHostsDiscoveredByTask(taskId);
            status.PreviouslyDiscovered = hostsDetails.TotalDiscovered - hostsDetails.NewlyDiscovered;
            status.NewlyDiscovered = hostsDetails.NewlyDiscovered;

            return status;
        }

        /// <summary>
        /// Rejects a null request with ArgumentNullException after a debug log. Otherwise the
        /// paging, sorting and filter values go unchanged to the data layer, which builds the page.
        /// </summary>
        public HostList GetHosts(GetHostListDetails details)
        {
            if (details == null)
            {
                logger.LogDebug("GetHosts(): invalid details state");
                throw new ArgumentNullException();
            }

            return dataAccess.GetHosts(
                details.PageNumber,
                details.SortColumn,
                details.IsAscSearchOrder,
                details.Where,
                details.HostsPerPage);
        }

        /// <summary>
        /// Installation status carries only the task manager's progress for the task, without any
        /// host counts.
        /// </summary>
        public async Task<InstallationStatus> GetInstallationStatus(int taskId)
        {
            return new InstallationStatus()
            {
                StatusResult = await this.taskManagerClient.CheckTaskProgress(taskId)
            };
        }

        /// <summary>
        /// Builds the target set and schedules a discovery task, returning the id the task manager
        /// assigns. Each non-null criterion adds to the same case-insensitive set, so a host given
        /// by several sources, or differing only in letter case, becomes a single target.
        /// </summary>
        public async Task<int> StartDiscovery(DiscoveryDetails details, string createdBy)
        {
            var adresses = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            logger.LogDebug("StartDiscovery(): Started");

            if (details.ByDomain != null)
            {
                // The WS-Discovery probes start here but are awaited only after the subnet ranges
                // are computed, so both run side by side. A failure in any probe surfaces at that
                // await.
                var adressesByWsDiscoveryTask = GetAdressesByWsDiscovery();
                var adressesByRanges = GetAdressesByRanges().ToList();
                logger.LogDebug($"StartDiscovery(): Local networks targets calculated: {adressesByRanges.Count}");
                adresses.UnionWith(adressesByRanges);

                var adressesByWsDiscovery = (await adressesByWsDiscoveryTask).ToList();
                logger.LogDebug($"StartDiscovery(): Hosts discovered: {adressesByWsDiscovery.Count}");
                // Replies arrive as IPAddress values and are stored as strings to match the other
                // sources; the set drops repeated replies from the same host.
                adresses.UnionWith(adressesByWsDiscovery.Select(a => a.ToString()));
            }

            if (details.ByHostNames != null)
            {
                logger.LogDebug($"StartDiscovery(): By host names: {details.ByHostNames.HostNames.Count()}");
                adresses.UnionWith(details.ByHostNames.HostNames);
            }

            if (details.ByAddresses != null)
            {
                logger.LogDebug($"StartDiscovery(): By adresses: {details.ByAddresses.Addresses.Count()}");
                adresses.UnionWith(details.ByAddresses.Addresses);
            }

            if (details.ByRangesAddresses != null)
            {
                var adressesRange = new List<string>();
                foreach (var range in details.ByRangesAddresses.RangesAddresses)
                {
                    logger.SecureLogDebug($"StartDiscovery(): By ranges: from [{range.StartIp:secure}] to [{range.EndIp:secure}]");
                    // Each requested range is expanded into individual addresses by IpHelper;
                    // overlaps between ranges are merged by the set afterwards.
                    adressesRange.AddRange(IpHelper.GetIPRange(range.StartIp, range.EndIp));
                }
                logger.LogDebug($"StartDiscovery(): Total by ranges: {adressesRange.Count}");
                adresses.UnionWith(adressesRange);
            }

            logger.LogDebug($"StartDiscovery(): Total targets: {adresses.Count}");

            var taskName = await this.taskManagerClient.GenerateTaskName("DiscoverHosts {0}");
            // Every entry, host name or address alike, is sent with TargetType.Address.
            var targets = adresses.Select(a => new OperationTarget { Target = a.ToString(), TargetType = TargetType.Address }).ToList();

            // The OnCreate trigger asks the task manager to run the task when it is created. The
            // single DiscoverHosts operation has no parameters; all input travels in the targets.
            var task = new ScheduleTaskRequest
            {
                TaskName = taskName,
                Schedule = TaskTrigger.OnCreate,
                Persistent = true,
                TaskType = TaskType.DiscoverHosts,
                Targets = targets,
                Operations = new List<Operation>()
                {
                    new Operation { Type = OperationType.DiscoverHosts, Parameters = null }
                },
                CreatedBy = createdBy
            };

            return await this.taskManagerClient.ScheduleTask(task);
        }

        /// <summary>
        /// For each IPv4 address on an up, non-loopback interface, yields the address range of its
        /// subnet. The range is capped at a /24, so one address produces at most 256 entries.
        /// </summary>
        private IEnumerable<string> GetAdressesByRanges()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(network => network.OperationalStatus == OperationalStatus.Up)
                .Where(network => network.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(network => network.GetIPProperties().UnicastAddresses)
                .Where(ipData => ipData.Address.AddressFamily == AddressFamily.InterNetwork)
                .SelectMany(ipData =>
                {
                    // The mask's bytes go into ipAdressBytes and the interface address's bytes
                    // into subnetMaskBytes. GetAddressBytes is in network order, so on
                    // little-endian hosts both are reversed before ToUInt32 to get numeric values.
                    byte[] ipAdressBytes = ipData.IPv4Mask.GetAddressBytes();
                    byte[] subnetMaskBytes = ipData.Address.GetAddressBytes();
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(ipAdressBytes);
                        Array.Reverse(subnetMaskBytes);
                    }

                    uint ipAdress = BitConverter.ToUInt32(ipAdressBytes, 0) | maxNetworkSize;
                    uint subnetAddress = BitConverter.ToUInt32(subnetMaskBytes, 0);
                    uint broadcastAddress = subnetAddress | ~ipAdress;
                    uint fromAddress = subnetAddress & ipAdress;

                    // The results are reversed back to network order because IPAddress expects its
                    // bytes in that order.
                    byte[] fromBytes = BitConverter.GetBytes(fromAddress);
                    byte[] broadcastBytes = BitConverter.GetBytes(broadcastAddress);
                    if (BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(fromBytes);
                        Array.Reverse(broadcastBytes);
                    }

                    var ipAddressFrom = new IPAddress(fromBytes);
                    var ipAddressBroadcast = new IPAddress(broadcastBytes);

                    return IpHelper.GetIPRange(ipAddressFrom.ToString(), ipAddressBroadcast.ToString());
                });
        }

        private async Task<IEnumerable<IPAddress>> GetAdressesByWsDiscovery()
        {
            List<Task<IEnumerable<IPAddress>>> tasks = NetworkInterface.GetAllNetworkInterfaces()
                .Where(netInterface => netInterface.OperationalStatus == OperationalStatus.Up)
                .Where(netInterface => netInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Where(netInterface => netInterface.GetIPProperties().UnicastAddresses.Any(a =>
                        a.Address.AddressFamily == AddressFamily.InterNetworkV6 || maxNetworkSize > (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(a.IPv4Mask.GetAddressBytes(), 0))))
                .Select(netInterface => WsDiscovery.PerformWsDiscoveryAsync(netInterface, 3000))
                .ToList();

            // All interfaces are probed in parallel. Result is read only after WhenAll has
            // finished, so it does not block, and the per-interface lists are flattened into one
            // sequence.
            await Task.WhenAll(tasks);
            return tasks.SelectMany(t => t.Result);
        }

        /// <summary>
        /// Any exception, including from the registry or gateway lookup, is logged and turned into
        /// a null result instead of a task id.
        /// </summary>
        public async Task<int?> StartInstallation(InstallationModificationDetails details, string createdBy)
        {
            try
            {
                // Finds the device gateway's endpoint in the service registry and asks it for the
                // local agent update state before scheduling anything.
                var serviceData = await this.serviceRegistry.GetService(ServiceName.DeviceGatewayService);
                var result = await PostHelper.GetRequest<LocalAgentUpdateDetails>
                                            (TaskRoutes.TaskRouteHelper(serviceData.ServiceEndpoint.ToString(), "agent/local-agent/update", null));
                // CannotUpdate only logs a warning; the installation task is still scheduled.
                if(result.Status == LocalAgentUpdateStatus.CannotUpdate) 
                    logger.LogWarning("StartInstallation(): installation package cannot be updated");

                var taskName = await this.taskManagerClient.GenerateTaskName("InstallLocalAgent {0}");
                // Host ids are passed through as task targets of type Address.
                var targets = details.HostIds.Select(id => new OperationTarget { Target = id, TargetType = TargetType.Address }).ToList();

                var task = new ScheduleTaskRequest
                {
                    TaskName = taskName,
                    Schedule = TaskTrigger.OnCreate,
                    Persistent = true,
                    TaskType = TaskType.InstallLocalAgent,
                    Targets = targets,
                    Operations = new List<Operation>()
                {
                    new Operation { Type = OperationType.InstallLocalAgent, Parameters = null }
                },
                    CreatedBy = createdBy
                };

                return await this.taskManagerClient.ScheduleTask(task);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "StartInstallation(): failed to start installation");
                return null;
            }
        }

        /// <summary>
        /// Follows the same task flow as StartInstallation but without the gateway check; errors
        /// are logged and give null.
        /// </summary>
        public async Task<int?> StartUninstallation(InstallationModificationDetails details, string createdBy)
        {
            try
            {
                var taskName = await this.taskManagerClient.GenerateTaskName("UninstallLocalAgent {0}");
                var targets = details.HostIds.Select(id => new OperationTarget { Target = id, TargetType = TargetType.Address }).ToList();

                var task = new ScheduleTaskRequest
                {
                    TaskName = taskName,
                    Schedule = TaskTrigger.OnCreate,
                    Persistent = true,
                    TaskType = TaskType.UninstallLocalAgent,
                    Targets = targets,
                    Operations = new List<Operation>()
                {
                    new Operation { Type = OperationType.UninstallLocalAgent, Parameters = null }
                },
                    CreatedBy = createdBy
                };

                return await this.taskManagerClient.ScheduleTask(task);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "StartUninstallation(): failed to start uninstallation");
                return null;
            }
        }

        /// <summary>
        /// Like installation status, this reports only the task manager's progress for the task id.
        /// </summary>
        public async Task<UninstallationStatus> GetUninstallationStatus(int taskId)
        {
            return new UninstallationStatus()
            {
                StatusResult = await this.taskManagerClient.CheckTaskProgress(taskId)
            };
        }

        public async Task CancelTask(int taskId)
        {
            await this.taskManagerClient.CancelTask(taskId);
        }
        /// <summary>
        /// Credentials and the active task are stored and read by the data layer alone; no task is
        /// scheduled.
        /// </summary>
        public void SetCredentialsDetails(HostCredentials credentials)
        {
            this.dataAccess.SetCredentials(credentials);
        }

        public HostCredentials GetCredentials()
        {
            return this.dataAccess.GetCredentials();
        }

        public ActiveTaskDetails GetActiveTask()
        {
            return this.dataAccess.GetActiveTask();
        }
    }
}
