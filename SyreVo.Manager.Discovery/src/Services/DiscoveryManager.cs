/*
 * Turns saved discovery settings into discovery runs and reports on them. Its main job is building
 * a deduplicated target list from local-network scans, address lists, IP ranges and imported
 * addresses, then handing it to the task scheduler as an immediate task. Periodic discovery is a
 * chain of ONETIME clustered scheduler jobs whose JobDataMap holds a DiscoveryDetails under
 * "DiscoveryDetails" and the creator under "CreatedBy". Every method that lists, deletes, reruns
 * or reschedules jobs reads those two keys and matches jobs by DiscoveryDetails.DiscoveryId rather
 * than by scheduler key. Rerunning a job deletes it and adds it again with a new LastRefreshTime,
 * which moves its start time one interval later. Other methods build task status and notifications
 * from the task manager service and the data stores, merge local jobs with the gateway's stored
 * settings, and report each device's gateway proxy state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

using Quartz;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.Discovery;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using OBROVIK.Utility.DomainModel.Notifications;
using OBROVIK.Utility.DomainModel.Notifications.Service;
using OBROVIK.Utility.DomainModel.Notifications.Service.System;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.DomainModel.TaskManager.Util;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using OBROVIK.Utility.Scheduler.Environment.Models;
using OBROVIK.Utility.Common.Common;

using OBROVIK.Utility.Communication.Clients.Abstract;

using SyreVo.Manager.Discovery.Helpers;
using SyreVo.Manager.Discovery.Handlers;
using SyreVo.Manager.Discovery.Scheduler;

using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.DeviceRegistration.Settings;
using SyreVo.Utility.Communication.Routes;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Worker.EvriZa.Services.Abstract;

namespace SyreVo.Manager.Discovery.Services
{
    /// <summary>
    /// Only the logger and registry client are injected. Every other dependency is resolved from
    /// IoC.Instance() at the time of each call, so the container must be set up before any method
    /// runs.
    /// </summary>
    public class DiscoveryManager : IDiscoveryManager
    {
        #region Constants

        /// <summary>
        /// Loopback target that InitiateDiscovery adds when a detail leaves the combined target
        /// list empty, so the scheduled task always has at least one target.
        /// </summary>
        private const string fakeDiscoveryIpAddress = "127.0.0.1";

        #endregion // Constants

        #region Attributes

        private readonly ILogger<DiscoveryManager> logger;
        private readonly IRegistryClient svcRegistry;
        /// <summary>
        /// Shared instance that DecryptPasswords uses to turn stored passwords back to plain text
        /// before a detail is put into job data or merged for posting.
        /// </summary>
        private IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;
        /// <summary>
        /// Backing fields for the lazily created collaborators below. Each one stays null until its
        /// property getter first runs or an internal setter assigns it.
        /// </summary>
        private ILocalNetworkAddressesProvider localNetworkAddressesProvider;
        private IDiscoveryTaskScheduler discoveryTaskScheduler;
        private IPostDiscoveryHelper postDiscoveryHelper;

        #endregion // Attributes

        #region Constructor

        public DiscoveryManager(ILogger<DiscoveryManager> log, IRegistryClient svcRegistry)
        {
            this.logger = log;
            this.svcRegistry = svcRegistry;
        }

        /// <summary> Gets or sets the network addresses provider. </summary>
        /// <value> The network addresses provider. </value>
        internal ILocalNetworkAddressesProvider NetworkAddressesProvider
        {
            // Creates the default provider on first read only if nothing was assigned. A value set
            // before first use replaces it for the lifetime of this manager.
            private get { return localNetworkAddressesProvider?? (localNetworkAddressesProvider = new LocalNetworkAddressesProvider()); }
            set { localNetworkAddressesProvider = value; }
        }

        /// <summary> Gets or sets the discovery task scheduler. </summary>
        /// <value> The discovery task scheduler. </value>
        internal IDiscoveryTaskScheduler DiscoveryTaskScheduler
        {
            // Same lazy pattern: the default scheduler is built on first read unless another
            // implementation was assigned earlier through the internal setter.
            private get { return discoveryTaskScheduler ?? (discoveryTaskScheduler = new DiscoveryTaskScheduler()); }
            set { discoveryTaskScheduler = value; }
        }

        /// <summary> Gets or sets the post discovery helper. </summary>
        /// <value> The post discovery helper. </value>
        internal IPostDiscoveryHelper PostDiscoveryHelper
        {
            // Lazily created helper that sends every HTTP GET and POST this class makes to the
            // task manager and gateway services.
            private get { return postDiscoveryHelper ?? (postDiscoveryHelper = new PostDiscoveryHelper()); }
            set { postDiscoveryHelper = value; }
        }

        #endregion // Constructor

        #region IDiscoveryManager Implementation

        /// <summary>
        /// Returns the IDs exactly as the task data access gives them, with no ordering or
        /// filtering here.
        /// </summary>
        public IEnumerable<int> GetActiveDiscoveryTasksIds()
        {
            return IoC.Instance().Get<ITaskDataAccess>().GetActiveDiscoveryTaskIds();
        }

        /// <summary>
        /// Returns the latest active discovery task id, or -1 if there is none.
        /// </summary>
        /// <returns></returns>
        public int GetActiveDiscoveryTaskId()
        {
            // The sequence is enumerated several times below (Count, foreach, Last), so its order
            // and contents must be stable across enumerations.
            var taskIds = IoC.Instance().Get<ITaskDataAccess>().GetActiveDiscoveryTaskIds();

            if (taskIds != null && taskIds.Count() > 0)
            {
                // Builds one debug line listing every ID. For IDs {4, 7} it logs "Found 2 active
                // discovery task IDs: 4, 7, " with a trailing separator.
                var sb = new StringBuilder();
                sb.Append($"Found {taskIds.Count()} active discovery task IDs: ");
                foreach (var taskId in taskIds)
                {
                    sb.Append($"{taskId}, ");
                }

                logger.LogDebug($"GetActiveDiscoveryTaskId(): {sb.ToString()}");
            }
            else
            {
                logger.LogDebug($"GetActiveDiscoveryTaskId(): Active discovery tasks not found");
            }

            // Null and empty both map to -1. Callers such as AddDiscoveryTask and
            // AddAndRunDiscoveryTask treat any other value as "a discovery is already running".
            if (taskIds == null || taskIds.Count() <= 0) return -1;

            // Whichever ID comes last in the data-access order is taken as the latest. For {4, 7}
            // this returns 7.
            return taskIds.Last();
        }

        public async Task<int> GetScheduledDiscoveryTasksCount()
        {
            // Counts scheduler jobs of the DiscoveryJob type, which covers all periodic discovery
            // settings currently scheduled.
            var result = await IoC.Instance().Get<IClusteredScheduler>().GetScheduledJobsCount<DiscoveryJob>();

            return result;
        }

        /// <summary>
        /// Every detail gets an entry in discoveryDetailsDictionary holding the targets credited to
        /// it, while discoveryTargets collects the union sent to the scheduler. A target already
        /// taken by an earlier detail is not credited again to a later one.
        /// </summary>
        public async Task<int> InitiateDiscovery(List<DiscoveryDetails> discoveryDetails, string createdBy, DiscoveryType discoveryType)
        {
            var discoveryTargets = new List<OperationTarget>();
            Dictionary<DiscoveryDetails, List<string>> discoveryDetailsDictionary = new Dictionary<DiscoveryDetails, List<string>>();

            // Multicast and broadcast addresses gathered once, so that explicitly given addresses
            // matching them can be dropped from every detail before merging.
            var broacastAddresses = new List<IPAddress>();
            broacastAddresses.AddRange(KDM.AccessDevice.DeviceController.Discoverer.PrinterDiscoverer.MulticastIPv6Addresses());
            broacastAddresses.AddRange(KDM.AccessDevice.DeviceController.Discoverer.PrinterDiscoverer.BroadcastAddresses());

            logger.LogDebug($"InitiateDiscovery(): Started");

            foreach (var discoveryDetail in discoveryDetails)
            {
                // Dictionary.Add throws if the same DiscoveryDetails instance appears twice in the
                // input list.
                discoveryDetailsDictionary.Add(discoveryDetail, new List<string>());

                if (discoveryDetail.ByLocalNetwork != null)
                {
                    // Local-network targets are appended without the duplicate check that
                    // MergeTargets applies. A host found here and also listed in ByAddresses is
                    // therefore added to discoveryTargets only once, with only this detail
                    // credited for it.
                    var localNetworkTargets = await NetworkAddressesProvider.GetLocalNetworkTargetsForDiscovering(discoveryDetail);
                    logger.LogDebug($"InitiateDiscovery(): Local Network targets: {localNetworkTargets.Count}");

                    if (discoveryDetail.DiscoverUSBDevice)
                    {
                        // When USB discovery is requested, agent hosts found by broadcast are
                        // added to the same local-network batch, so they are also credited to this
                        // detail.
                        var zenviviaAgentHosts = await NetworkAddressesProvider.BroadcastZenviviaAgentHosts(discoveryDetail);
                        localNetworkTargets.AddRange(zenviviaAgentHosts);
                    }

                    discoveryTargets.AddRange(localNetworkTargets);
                    discoveryDetailsDictionary[discoveryDetail].AddRange(localNetworkTargets.Select(l => l.Target));
                }

                if (discoveryDetail.ByAddresses != null)
                {
                    logger.LogDebug($"InitiateDiscovery(): By Ip Address or host name targets: {discoveryDetail.ByAddresses.Addresses.Count()}");
                    // Hostnames pass through unchanged, while parseable IPs are normalised and
                    // dropped if they equal a broadcast or multicast address.
                    var addresses = RemoveBroadcastAddresses(discoveryDetail.ByAddresses.Addresses, broacastAddresses);

                    MergeTargets(discoveryTargets, discoveryDetailsDictionary[discoveryDetail], addresses);
                }

                if (discoveryDetail.ByRangesAddresses != null)
                {
                    var ipList = new List<string>();
                    foreach (var ip in discoveryDetail.ByRangesAddresses.RangesAddresses)
                    {
                        logger.SecureLogDebug($"InitiateDiscovery(): By Ranges Start Ip: [{ip.StartIp:secure}] - End Ip [{ip.EndIp:secure}]");
                        // Each start/end pair expands into individual address strings, so a wide
                        // range produces one target per address before broadcast filtering.
                        ipList.AddRange(OBROVIK.Utility.Common.Common.IpHelper.GetIPRange(ip.StartIp, ip.EndIp));
                    }

                    var addresses = RemoveBroadcastAddresses(ipList, broacastAddresses);

                    MergeTargets(discoveryTargets, discoveryDetailsDictionary[discoveryDetail], addresses);
                }

                if (discoveryDetail.ByImportingAddresses != null)
                {
                    logger.LogDebug($"InitiateDiscovery(): By Importing Addresses targets: {discoveryDetail.ByImportingAddresses.Addresses.Count()}");
                    var addresses = RemoveBroadcastAddresses(discoveryDetail.ByImportingAddresses.Addresses, broacastAddresses);

                    MergeTargets(discoveryTargets, discoveryDetailsDictionary[discoveryDetail], addresses);
                }

                logger.LogDebug($"InitiateDiscovery(): Discovery targets: {discoveryTargets.Count}");
                // This check runs after each detail, not once after the loop. If the first detail
                // yields nothing, the loopback target is added and later details add their targets
                // beside it.
                if (discoveryTargets.Count == 0)
                {
                    discoveryTargets.Add(new OperationTarget { Target = fakeDiscoveryIpAddress, TargetType = TargetType.Host });
                }

                // DeviceConnectionParams is read without a null check, so each detail must carry
                // connection parameters.
                WriteConnectionParamsLog(discoveryDetail.DeviceConnectionParams);
            }

            // The whole detail-to-targets map goes into the request. GetTaskRequest later reads it
            // back from the stored task definition to find details with AutoRegistration.
            var discoveryTaskRequest = new DiscoveryTaskRequest
            {
                DiscoveryDetailsToTargets = discoveryDetailsDictionary.ToList(),
                DiscoveryType = discoveryType
            };

            // Start syncing recently registered devices without waiting for it.
            _ = SyncDevices();


            // Returns the numeric task ID that GetDiscoveryTaskStatus, GetDiscoveredDevices and
            // the notification methods take as input.
            var taskId = await this.DiscoveryTaskScheduler.ScheduleImmediateDiscoveryTask(discoveryTaskRequest, discoveryTargets, createdBy);

            logger.LogDebug($"InitiateDiscovery(): Scheduled Immediate Discovery Task: {taskId}");

            return taskId;
        }

        /// <summary>
        /// Gets the discovery target for the local /24 subnet.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<OperationTarget> GetZenviviaLocalAgentDiscoveryTargets()
        {
            string ipSubNet;

            // Connecting a UDP socket sends no packets. It only makes the OS choose the local
            // interface and source address that would route to the fixed address, which
            // LocalEndPoint then exposes.
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
            {
                socket.Connect("8.8.8.8", 65530);
                var endPoint = socket.LocalEndPoint as IPEndPoint;
                ipSubNet = endPoint.Address.ToString();
            }

            ipSubNet = ipSubNet.Substring(0, ipSubNet.LastIndexOf('.') + 1) + "1-254";

            var discoveryTarget = new OperationTarget
            {
                Target = ipSubNet,
                TargetType = TargetType.Host
            };

            return new List<OperationTarget> { discoveryTarget };
        }

        /// <summary>
        /// Write connection parameters into logs for debug purposes
        /// </summary>
        /// <param name="connectionParams"></param>
        private void WriteConnectionParamsLog(DeviceConnectionParams connectionParams)
        {
            // Dumps every setting used for this detail. User names and community strings go
            // through SecureLogDebug with the secure format, and the passwords are not written at
            // all.
            logger.LogDebug($"{new string('-', 10)} Connection params for device discovering {new string('-', 10)}");
            logger.LogDebug($" TCP port: [{connectionParams.TcpPort}]");
            logger.LogDebug($" IsUseSSL: [{connectionParams.IsUseSSL}]");
            logger.LogDebug($" AuthenticationType: [{connectionParams.AuthenticationType}]");
            logger.SecureLogDebug($" UserName: [{connectionParams.LoginUserName:secure}]");
            logger.LogDebug($" SNMP Timeout: [{connectionParams.SnmpTimeout}]");
            logger.LogDebug($" SNMP Retries: [{connectionParams.SnmpRetries}]");
            logger.LogDebug($" SNMP protocol versions v1/v2 enabled: [{connectionParams.IsUseSnmpv1v2}]");
            logger.LogDebug($" SNMP protocol version v3 enabled: [{connectionParams.IsUseSnmpv3}]");
            logger.SecureLogDebug($" ReadCommunity: [{connectionParams.ReadCommunity:secure}]");
            logger.SecureLogDebug($" WriteCommunity: [{connectionParams.WriteCommunity:secure}]");
            logger.SecureLogDebug($" SnmpV3UserName: [{connectionParams.SnmpV3UserName:secure}]");
            logger.LogDebug($" SnmpV3Authentycation: [{connectionParams.SnmpV3Authentycation}]");
            logger.LogDebug($" SnmpV3AuthentycationMethod: [{connectionParams.SnmpV3AuthentycationMethod}]");
            logger.LogDebug($" SnmpV3IsEncryption: [{connectionParams.SnmpV3IsEncryption}]");
            logger.LogDebug($" SnmpV3EncryptionType: [{connectionParams.SnmpV3EncryptionType}]");
            logger.LogDebug(new string('-', 61));

        }

        /// <summary>
        /// Merge target list
        /// </summary>
        /// <param name="discoveryTargets"></param>
        /// <param name="newDiscoveryTargets"></param>
        /// <param name="addresses"></param>
        private void MergeTargets(List<OperationTarget> discoveryTargets, List<string> newDiscoveryTargets,
            IEnumerable<string> addresses)
        {
            // The Any scan is linear for each address, so merging n addresses into m existing
            // targets costs about n times m string comparisons.
            foreach (var address in addresses)
            {
                // The comparison is ordinal and case-sensitive, so "Printer1" and "printer1" are
                // treated as different targets.
                if (!discoveryTargets.Any(op => op.Target.Equals(address)))
                {
                    discoveryTargets.Add(new OperationTarget
                    {
                        Target = address,
                        TargetType = TargetType.Host
                    });

                    newDiscoveryTargets.Add(address);
                }
            }
        }

        public async Task<IEnumerable<DiscoveryInfo>> GetDiscoveryScheduledTasks()
        {
            // Pairs each info with its AddedTime so the list can be sorted by a field that
            // DiscoveryInfo does not carry.
            var result = new List<KeyValuePair<DateTime, DiscoveryInfo>>();

            var jobDetails = await IoC.Instance().Get<IClusteredScheduler>().GetClusteredJobs<DiscoveryJob>();

            foreach (var jobDetail in jobDetails)
            {
                // Jobs whose data map holds no DiscoveryDetails are skipped and do not appear in
                // the result.
                var discoveryDetail = jobDetail.JobDataMap["DiscoveryDetails"] as DiscoveryDetails;

                if (discoveryDetail != null)
                {
                    // JobName is filled with DiscoveryId, not the scheduler key.
                    // DeleteDiscoveryJobs and GetDiscoveryJob expect that ID.
                    result.Add(new KeyValuePair<DateTime, DiscoveryInfo>(discoveryDetail.AddedTime, 
                        new DiscoveryInfo
                        {
                            Label = discoveryDetail.Label,
                            JobName = discoveryDetail.DiscoveryId,
                            LastRefreshTime = discoveryDetail.LastRefreshTime,
                        }));
                }
            }

            //order by added time from newest to oldest
            result = result.OrderByDescending(kv => kv.Key).ToList();

            // Newest added first. Entries with equal AddedTime keep their relative order because
            // OrderByDescending is a stable sort.
            return result.Select(kv => kv.Value);
        }

        /// <summary>
        /// Takes discovery IDs, as returned in DiscoveryInfo.JobName, and unschedules the scheduler
        /// jobs whose DiscoveryDetails carry those IDs.
        /// </summary>
        public void DeleteDiscoveryJobs(IEnumerable<string> jobNames)
        {
            var scheduler = IoC.Instance().Get<IClusteredScheduler>();
            var taskGetClusteredJobs = scheduler.GetClusteredJobs<DiscoveryJob>();
            // Blocks the calling thread until the job list is available, because this method is
            // synchronous.
            taskGetClusteredJobs.Wait();

            var jobDetailsResult = new List<string>();

            foreach (var jobDetail in taskGetClusteredJobs.Result)
            {
                var discoveryDetail = jobDetail.JobDataMap["DiscoveryDetails"] as DiscoveryDetails;

                // Example: jobNames {"abc"} with two scheduler jobs whose details have IDs "abc"
                // and "def" unschedules only the first job, by its scheduler key name. Duplicated
                // jobs sharing "abc" are all removed.
                if (discoveryDetail != null && jobNames.Contains(discoveryDetail.DiscoveryId))
                {
                    // The scheduler key name is what UnscheduleJobs needs, and it differs from
                    // DiscoveryId.
                    jobDetailsResult.Add(jobDetail.Key.Name);
                }
            }

            scheduler.UnscheduleJobs<DiscoveryJob>(jobDetailsResult);
        }

        public async Task<DiscoveryDetails> GetDiscoveryJob(string jobName)
        {
            var jobDetails = await IoC.Instance().Get<IClusteredScheduler>().GetClusteredJobs<DiscoveryJob>();

            foreach (var jobDetail in jobDetails)
            {
                var details = jobDetail.JobDataMap["DiscoveryDetails"] as DiscoveryDetails;
                // Returns the first job with a matching DiscoveryId. The DiscoveryDetails object
                // comes from that job's data map.
                if (details != null && details.DiscoveryId == jobName)
                {
                    return details;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the stored settings for the given discovery IDs as one immediate task. Unknown IDs
        /// are skipped, and -1 is returned when none match.
        /// </summary>
        public async Task<int> RunDiscoveryTask(List<string> jobNames, string createdBy)
        {
            var details = new List<DiscoveryDetails>();

            foreach (var jobName in jobNames)
            {
                // Each lookup fetches the full job list again, so n names cause n scheduler
                // queries.
                var discoveryDetails = await GetDiscoveryJob(jobName);
                if (discoveryDetails != null)
                {
                    details.Add(discoveryDetails);
                }
            }

            if (details.Any())
            {
                // All found details go into one InitiateDiscovery call, so their targets are
                // deduplicated together and one task ID is returned.
                return await InitiateDiscovery(details, createdBy, DiscoveryType.DiscoverButton);
            }

            return -1;
        }

        /// <summary>
        /// Schedules a single ONETIME DiscoveryJob for the detail and returns the scheduler's job
        /// GUID. The start time depends on the last refresh, any running discovery and startNow.
        /// </summary>
        public string AddDiscoveryTask(DiscoveryDetails discoveryDetails, string createdBy, bool startNow = true)
        {
            // Missing IDs get a 32-character hex GUID without dashes, so the job can be found
            // later by DiscoveryId.
            if (string.IsNullOrWhiteSpace(discoveryDetails.DiscoveryId))
            {
                discoveryDetails.DiscoveryId = Guid.NewGuid().ToString("N");
            }

            // DateTime.MinValue marks an unset AddedTime. Only then is it stamped with local time,
            // which keeps the ordering in GetDiscoveryScheduledTasks stable across reschedules.
            if (discoveryDetails.AddedTime == DateTime.MinValue)
            {
                discoveryDetails.AddedTime = DateTime.Now;
            }

            // Passwords are decrypted in place before the detail is stored in the job data map, so
            // the caller's object is also changed.
            DecryptPasswords(discoveryDetails);

            var scheduleDiscovery = new Dictionary<string, object>
                {
                    { "DiscoveryDetails", discoveryDetails },
                    { "CreatedBy", createdBy },
                };

            var jobArguments = new JobArguments()
            {
                Arguments = scheduleDiscovery
            };

            // Default is to start now. The branches below push the start time later.
            var dNowTime = DateTime.Now;

            var discoveryInterval = IoC.Instance().GetRequiredService<IGatewayDataAccess>().GetDiscoveryInterval();
            // LastRefreshTime is in Unix seconds. Example: LastRefreshTime 1,000,000 with a
            // 24-hour interval gives 1,000,000 + 86,400 = 1,086,400 seconds after the epoch,
            // converted to local time. The result may already be in the past.
            if (discoveryDetails.LastRefreshTime > 0)
            {
                // This DateTime has Unspecified kind, which ToLocalTime treats as UTC, so the
                // epoch arithmetic yields the right local instant.
                var dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                dNowTime = dt.AddSeconds(discoveryDetails.LastRefreshTime + TimeSpan.FromHours(discoveryInterval).TotalSeconds)
                    .ToLocalTime();
            }
            else if (GetActiveDiscoveryTaskId() != -1 || !startNow)
            {
                // A detail that never ran waits a full interval if a discovery is already active
                // or the caller asked not to start now. Otherwise it starts immediately.
                dNowTime = DateTime.Now.AddHours(discoveryInterval);
            }

            var jobSchedule = new JobSchedule()
            {
                Type = ScheduleType.ONETIME,
                JobStartTime = dNowTime,
            };

            // The returned key is the scheduler's job GUID, not the DiscoveryId set above.
            var jobGuid = IoC.Instance().Get<IClusteredScheduler>().ScheduleJob<DiscoveryJob>(jobArguments,
                jobSchedule);

            logger.LogDebug($"AddDiscoveryTask: Scheduled job: {jobGuid}");

            return jobGuid;
        }

        /// <summary>
        /// Return progress
        /// </summary>
        /// <returns></returns>
        public async Task<DiscoveryTaskStatus> GetDiscoveryTaskStatus(int taskId)
        {
            // Builds the status by starting from "ended, 100%" defaults and then overwriting them
            // with what the task manager and data stores report. Failed service calls leave the
            // defaults in place.
            logger.LogDebug($"GetDiscoveryTaskStatus called for {taskId}");

            var discoveryTaskStatus = new DiscoveryTaskStatus
            {

                StatusResult = new TaskStatusResult
                {
                    TaskStatus = OBROVIK.Utility.DomainModel.TaskManager.Enum.Status.ENDED,
                    PercentageDone = 100,
                    TimeNeeded = 0
                }
            };

            // Two different IDeviceDataAccess interfaces are used here, one from each data-access
            // namespace, for different counts.
            var deviceDataAccess = IoC.Instance().Get<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();
            discoveryTaskStatus.PreviouslyDeleted = deviceDataAccess.GetDeletedDeviceIds().Count();
            var dt = DateTime.Now;
            // A 15-minute look-back is used as the start time until the real task start is known.
            var taskStartTime = dt.Subtract(new TimeSpan(0, 15, 0));

            // default value
            discoveryTaskStatus.PreviouslyDiscovered = deviceDataAccess.GetPreviouslyDiscoveredDevicesCount(taskStartTime);

            var svc = await svcRegistry.GetService(ServiceName.TaskManager);

            // Route template with the task ID filled in, resolved against the task manager
            // endpoint from the registry.
            var strGetTaskRoute = OBROVIK.Utility.DomainModel.TaskManager.TaskRoutes.TaskRouteHelper(svc.ServiceEndpoint.ToString(), "tasks/{taskId}/details", taskId.ToString());
            var taskDetailsResult = default(TaskDetailsResult);

            // Failure is only logged. taskDetailsResult then stays null, and the 15-minute
            // fallback below applies.
            try
            {
                logger.LogDebug($"GetDiscoveryTaskStatus get task details called for {taskId}");
                taskDetailsResult = await PostDiscoveryHelper.GetRequest<TaskDetailsResult>(strGetTaskRoute);
                logger.LogDebug($"GetDiscoveryTaskStatus get task details returned for {taskId}");
            }
            catch (Exception e)
            {
                logger.LogError(e, $"GetDiscoveryTaskStatus get task details throw exception for {taskId}");
            }

            // The task start comes in epoch milliseconds and is converted to local time. Without
            // it the window starts 15 minutes before now.
            taskStartTime = taskDetailsResult?.TaskDetails.StartTime.HasValue == true ?
                DateTimeUtil.MilliSecToDateTime(taskDetailsResult.TaskDetails.StartTime.Value).ToLocalTime() :
                DateTime.Now.Subtract(new TimeSpan(0, 15, 0));


            var gwDeviceDataAccess = IoC.Instance().Get<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess>();
            // Item1 is logged as "Discovered on" and gates the SUCCESSFUL status below. Item2 is
            // the newly discovered count. A null result counts as zero.
            var deviceDiscoveredCountDetail = gwDeviceDataAccess.GetDeviceDiscoveredCount(taskId);

            discoveryTaskStatus.NewlyDiscovered = deviceDiscoveredCountDetail?.Item2 ?? 0;
            // Counts devices previously discovered since the task start, replacing the provisional
            // value set earlier.
            discoveryTaskStatus.PreviouslyDiscovered = deviceDataAccess.GetPreviouslyDiscoveredDevicesCount(taskStartTime);

            var strProgressRoute = OBROVIK.Utility.DomainModel.TaskManager.TaskRoutes.TaskRouteHelper(svc.ServiceEndpoint.ToString(), "tasks/{taskId}/progress", taskId.ToString());

            // If this call fails, StatusResult keeps the default ENDED at 100%, so a failed
            // progress lookup reads as a finished task.
            try
            {
                logger.LogDebug($"GetDiscoveryTaskStatus get task status called for {taskId}");
                discoveryTaskStatus.StatusResult = await PostDiscoveryHelper.GetRequest<TaskStatusResult>(strProgressRoute);
                logger.LogDebug($"GetDiscoveryTaskStatus get task status returned for {taskId}");
            }
            catch (Exception e)
            {
                logger.LogError(e, $"GetDiscoveryTaskStatus get task status throw exception for {taskId}");
            }

            // Correct Task Status information.
            if (discoveryTaskStatus.StatusResult?.TaskStatus == OBROVIK.Utility.DomainModel.TaskManager.Enum.Status.ENDED)
            {
                // Example: status ENDED with Item1 = 3 becomes SUCCESSFUL. With Item1 = 0 it stays
                // ENDED.
                if ((deviceDiscoveredCountDetail?.Item1 ?? 0) > 0) // At least one discovered device = job OK
                    discoveryTaskStatus.StatusResult.TaskStatus = OBROVIK.Utility.DomainModel.TaskManager.Enum.Status.SUCCESSFUL;

            }

            var taskRequest = GetTaskRequest(taskId);
            // Registration counts are fetched only when at least one detail in the stored task
            // request has AutoRegistration. Otherwise both stay at their defaults.
            discoveryTaskStatus.IsRegistrationRequired = taskRequest?.DiscoveryDetailsToTargets?.Any(item => item.Key.AutoRegistration) == true;
            if (discoveryTaskStatus.IsRegistrationRequired)
            {
                var registeredDevices = IoC.Instance().Get<IDeviceRegistrationDataAccess>().GetDevicesRegisteredByTask(taskId);

                discoveryTaskStatus.NewlyRegistered = registeredDevices.NewlyRegistered;
                discoveryTaskStatus.PreviouslyRegistered = registeredDevices.PreviouslyRegistered;
            }

            // Any failure while building the summary log line is ignored, so logging cannot stop
            // the status from being returned.
            try
            {
                logger.LogDebug("GetDiscoveryTaskStatus:" + Environment.NewLine +
                             $"  Task Id: {taskId}" + Environment.NewLine +
                             $"  Start Time: {taskStartTime}" + Environment.NewLine +
                             $"  Discovered on: {deviceDiscoveredCountDetail?.Item1}" + Environment.NewLine +
                             $"  Newly Discovered: {deviceDiscoveredCountDetail?.Item2}" + Environment.NewLine +
                             $"  Previously Discovered: {discoveryTaskStatus.PreviouslyDiscovered}" + Environment.NewLine +
                             $"  Previously Deleted: {discoveryTaskStatus.PreviouslyDeleted}" + Environment.NewLine +
                             $"  Task Status: {discoveryTaskStatus.StatusResult?.TaskStatus}");
            }
            catch { }
            logger.LogDebug($"GetDiscoveryTaskStatus exited for {taskId}");
            return discoveryTaskStatus;
        }

        /// <summary>
        /// Writes one information notification summarising a finished discovery task. It blocks on
        /// GetDiscoveryTaskStatus, so it must not run on a context where blocking on that async
        /// call would deadlock.
        /// </summary>
        public void CreateDiscoveryTaskFinishedNotification(int taskId)
        {
            var notificationDataAccess = IoC.Instance().Get<INotificationDataAccess>();
            logger.LogDebug($"CreateDiscoveryTaskFinishedNotification(): NotificationDataAccess is initialized");

            var taskDataAccess = IoC.Instance().Get<ITaskDataAccess>();
            logger.LogDebug($"CreateDiscoveryTaskFinishedNotification(): TaskDataAccess is initialized");

            var taskResult = taskDataAccess.GetTaskByTaskId(taskId);
            // A missing task would surface here as a null reference on taskResult.
            logger.LogDebug($"CreateDiscoveryTaskFinishedNotification(): Task is found by ID {taskResult.TaskId}");
            var taskStatus = GetDiscoveryTaskStatus(taskId).Result;
            logger.LogDebug($"CreateDiscoveryTaskFinishedNotification(): Task status is  " + taskStatus.ToString());

            // Start and finish are epoch milliseconds. Example: a 75.5-second run gives a TimeSpan
            // that formats as "00:01:15.50".
            var diffTime = DateTimeUtil.MilliSecToDateTime((long)taskResult.FinishTime) -
                                      DateTimeUtil.MilliSecToDateTime((long)taskResult.StartTime);

            var notification = new SystemNotification
            {
                EventType = NotificationSystemType.DISCOVERY,
                Importance = NotificationImportance.INFORMATION,
                Title = "str_lbl_Device-Discovery",
                Message = $"{{0}} {taskStatus.NewlyDiscovered}\r\n" +
                          $"{{1}} {taskStatus.PreviouslyDiscovered}\r\n" +
                          $"{{2}} {taskStatus.PreviouslyDeleted}\r\n" +
                          $"{{3}} {taskStatus.NewlyDiscovered + taskStatus.PreviouslyDiscovered}\r\n" +
                          $"{{4}} {diffTime.ToString("hh\\:mm\\:ss\\.ff")}",
                MessageArgs = new List<MessageArg>
                {
                    new MessageArg(){Value = "str_lbl_newly-discovered-devices", IsResourceKey = true},
                    new MessageArg(){Value = "str_lbl_previously-discovered-devices", IsResourceKey = true},
                    new MessageArg(){Value = "str_lbl_previously-deleted-devices", IsResourceKey = true},
                    new MessageArg(){Value = "str_lbl_total-discovered-devices", IsResourceKey = true},
                    new MessageArg(){Value = "str_lbl_elapsedTime", IsResourceKey = true},
                }

            };

            notificationDataAccess.AddNotification(notification);

            logger.LogDebug($"CreateDiscoveryTaskFinishedNotification(): New notification is added");
        }

        public List<DiscoveryDetails> GetDefaultDiscoverySettings(bool isPasswordsRequired = false)
        {
            // Defaults come from DefaultConfigurationHandler. Passwords are included only when
            // isPasswordsRequired is true.
            return DefaultConfigurationHandler.GetDefaultDiscoverySettings(isPasswordsRequired);
        }

        /// <summary>
        /// Returns (DeviceId, DeviceIp) pairs for devices this task discovered as new, taken from
        /// the JSON results of successful Discovery operations.
        /// </summary>
        public async Task<IEnumerable<KeyValuePair<string, string>>> GetDiscoveredDevices(int taskId)
        {
            var discoveredIds = new List<KeyValuePair<string, string>>();

            var taskResult = await IoC.Instance().Get<ITaskManagerClient>().GetTaskDetailsWithResult(taskId);

            if (taskResult != null && taskResult.DeviceOperations != null)
            {
                foreach (var deviceOperation in taskResult.DeviceOperations)
                {
                    // Only operations that are both of type Discovery and SUCCESSFUL are read.
                    // Failed or other operation types add nothing.
                    foreach (var operationResult in deviceOperation.OperationDetails.Where(od => od.OperationType == OperationType.Discovery && od.Status == OperationStatus.SUCCESSFUL))
                    {
                        // ResultJson is deserialised twice: first into an envelope, then its
                        // "Result" parameter into the discovery result.
                        var details = Newtonsoft.Json.JsonConvert.DeserializeObject<OperationDetailedJSONResult>(operationResult.ResultJson);

                        if (details != null && details.AdditionalParams != null)
                        {
                            var discoveryResult = Newtonsoft.Json.JsonConvert.DeserializeObject<DiscoveryJobResult>(details.AdditionalParams["Result"]);
                            
                            // Only results marked New are returned. Previously known devices are
                            // left out.
                            if(discoveryResult != null && discoveryResult.JobResult == DiscoveryResultType.New)
                            {
                                //add device id and ip address as well
                                discoveredIds.Add(new KeyValuePair<string, string>(discoveryResult.DeviceId, discoveryResult.DeviceIp));
                            }
                        }
                    }
                }
            }

            // KeyValuePair compares both key and value, so the same device ID seen with two
            // different IPs stays as two entries.
            discoveredIds = discoveredIds.Distinct().ToList();

            return discoveredIds;
        }

        /// <summary>
        /// Reruns the refresh clock for the listed discovery IDs. Each matching job gets
        /// LastRefreshTime set to now, is deleted and is added again. Returns true if any job was
        /// rescheduled.
        /// </summary>
        public bool UpdateLastRefreshTime(List<DiscoveryDetails> discoveryDetails)
        {
            var taskGetClusteredJobs = IoC.Instance().Get<IClusteredScheduler>().GetClusteredJobs<DiscoveryJob>();
            // The job list is fetched and waited on before the input is checked, so the scheduler
            // is queried even when nothing matches.
            taskGetClusteredJobs.Wait();

            var discoveryDetailsDelete = discoveryDetails?.Select(detail => detail.DiscoveryId)
                .Where(discoveryId => !string.IsNullOrEmpty(discoveryId)).ToList();

            // Null input, or input where every DiscoveryId is empty, returns false without
            // touching any job.
            if (discoveryDetailsDelete == null || !discoveryDetailsDelete.Any())
            {
                return false;
            }

            var isJobRunned = false;

            foreach (var job in taskGetClusteredJobs.Result)
            {
                DiscoveryDetails discDetails = null;
                string createdBy = null;

                if (job != null)
                {
                    // A direct cast, unlike the "as" casts elsewhere. A null entry yields a null
                    // ID that is not in the list, so the job is skipped.
                    discDetails = (DiscoveryDetails)job.JobDataMap["DiscoveryDetails"];

                    if (!discoveryDetailsDelete.Contains(discDetails?.DiscoveryId))
                    {
                        continue;
                    }

                    createdBy = (string)job.JobDataMap["CreatedBy"];

                    // Current UTC time in Unix seconds. AddDiscoveryTask then computes the next
                    // start as this value plus the interval, so the next run is one interval from
                    // now.
                    discDetails.LastRefreshTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

                    // The old job is removed before the replacement is added, so the ID is not
                    // scheduled twice. The delete refetches the job list and matches every job
                    // with this ID.
                    DeleteDiscoveryJobs(new List<string>() { discDetails.DiscoveryId });
                    // startNow defaults to true, but it is irrelevant here because the positive
                    // LastRefreshTime decides the start time.
                    AddDiscoveryTask(discDetails, createdBy);

                    isJobRunned = true;
                }
            }

            return isJobRunned;
        }

        /// <summary>
        /// Reads the stored task definition and deserialises the parameters of its first operation
        /// as a DiscoveryTaskRequest. Returns null when there is no definition or no parameters.
        /// </summary>
        public DiscoveryTaskRequest GetTaskRequest(int taskId)
        {
            var jsonDef = IoC.Instance().Get<ITaskDataAccess>().GetJsonDefinition(taskId);
            if (string.IsNullOrEmpty(jsonDef))
            {
                return null;
            }

            var definition = Newtonsoft.Json.JsonConvert.DeserializeObject<ScheduleTaskRequest>(jsonDef);

            // Covers a null definition, no operations, and empty parameters with one check.
            if (string.IsNullOrEmpty(definition?.Operations?.FirstOrDefault()?.Parameters))
            {
                return null;
            }

            return Newtonsoft.Json.JsonConvert.DeserializeObject<DiscoveryTaskRequest>(definition.Operations.First().Parameters);
        }

        /// <summary>
        /// Maps each stored task target to the IP address recorded for that device. Returns null
        /// when the definition or its target list is missing.
        /// </summary>
        public List<string> GetRegisterDeviceTargets(int taskId)
        {
            var deviceDataAccess = IoC.Instance().Get<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();

            var jsonDef = IoC.Instance().Get<ITaskDataAccess>().GetJsonDefinition(taskId);

            // The JSON definition is passed on without an empty check here, unlike GetTaskRequest.
            var definition = Newtonsoft.Json.JsonConvert.DeserializeObject<ScheduleTaskRequest>(jsonDef);

            if (definition == null || definition.Targets == null)
            {
                return null;
            }

            var addresses = new List<string>();

            foreach (var target in definition.Targets)
            {
                // Targets with no stored device or no IP are skipped, so the result can be shorter
                // than the target list.
                if (!string.IsNullOrEmpty(target.Target))
                {
                    var deviceInfo = deviceDataAccess.GetDeviceBaseInfo(target.Target);

                    if (deviceInfo != null && !string.IsNullOrEmpty(deviceInfo.IpAddress))
                    {
                        addresses.Add(deviceInfo.IpAddress);
                    }
                }
            }

            return addresses;
        }

        /// <summary>
        /// Update discovery data. Merge the gateway's scheduled discoveries with the stored discovery settings and post them back.
        /// </summary>
        /// <param name="newDiscovery">Discovery Details that should be added to the posted discoveries</param>
        /// <returns></returns>
        public async Task<bool> UpdateDiscoveryData(DiscoveryDetails newDiscovery = null, List<string> deletedDiscoveriesId = null)
        {
            try
            {
                var scheduler = IoC.Instance().Get<IClusteredScheduler>();
                IDictionary<string, DiscoveryDetails> gwDiscoveries = new Dictionary<string, DiscoveryDetails>();

                // Local predicate: true when the caller listed this DiscoveryId as deleted. A null
                // list means nothing was deleted.
                bool deleteJobs(DiscoveryDetails dd) => deletedDiscoveriesId != null && deletedDiscoveriesId.Contains(dd.DiscoveryId);

                // Pairs each job's scheduler key name with its DiscoveryDetails. Jobs without
                // details are dropped before the loop.
                var gwJobs = (await scheduler.GetClusteredJobs<DiscoveryJob>())
                    .Select(item => (item.Key.Name, item.JobDataMap["DiscoveryDetails"] as DiscoveryDetails))
                    .Where(item => item.Item2 != null)
                    .ToList();

                // Get GW discoveries into the list.
                var namesToDelete = new List<string>();
                foreach (var (gwName, gwDiscovery) in gwJobs)
                {
                    // The first job seen for a DiscoveryId is kept. Each later job with the same
                    // ID is queued for unscheduling. This runs before the deleted check, so
                    // duplicates of a deleted discovery are also unscheduled.
                    if (gwDiscoveries.ContainsKey(gwDiscovery.DiscoveryId))
                    {
                        // This is a duplicated job. Delete it.
                        namesToDelete.Add(gwName);
                        continue;
                    }

                    // Deleted discoveries are left out of the map, so they are not posted back.
                    // Their own scheduler jobs are not unscheduled here.
                    if (deleteJobs(gwDiscovery))
                    {
                        // This discovery has been deleted. Do not copy it.
                        continue;
                    }

                    gwDiscoveries.Add(gwDiscovery.DiscoveryId, gwDiscovery);
                }

                // Delete duplicated jobs.
                if (namesToDelete.Count > 0)
                {
                    scheduler.UnscheduleJobs<DiscoveryJob>(namesToDelete);
                }

                var svc = IoC.Instance().GetRequiredService<IRegistryClient>().GetService(ServiceName.GATEWAY).Result;

                var discoverySettingsUrl = GatewayRoutes.DiscoverySettingsUrl(svc.ServiceEndpoint.ToString());

                var discoveriesForPost = new List<DiscoveryDetails>();

                // Settings returned by the gateway's discovery settings endpoint, deserialised
                // with the supplied Newtonsoft delegate.
                foreach (var discovery in await PostDiscoveryHelper.GetRequest<List<DiscoveryDetails>>(discoverySettingsUrl, (responce) => { return Newtonsoft.Json.JsonConvert.DeserializeObject<List<DiscoveryDetails>>(responce); }))
                {
                    // Settings that also have a local job keep the local AddedTime and the later
                    // of the two refresh times. For example, a local 500 against a stored 300
                    // posts 500.
                    if (gwDiscoveries.TryGetValue(discovery.DiscoveryId, out var gwDiscovery) == true)
                    {
                        discovery.AddedTime = gwDiscovery.AddedTime;

                        if (gwDiscovery.LastRefreshTime > discovery.LastRefreshTime)
                        {
                            discovery.LastRefreshTime = gwDiscovery.LastRefreshTime;
                        }

                        discoveriesForPost.Add(discovery);
                    }
                    else if (discovery.LastRefreshTime == 0)   // This is a new job.
                    {
                        discoveriesForPost.Add(discovery);
                    }
                    // Do not add jobs that has been deleted!
                }

                if (newDiscovery != null)
                {
                    // Same ID, timestamp and password preparation as AddDiscoveryTask, applied to
                    // the new detail before it joins the posted list.
                    if (string.IsNullOrWhiteSpace(newDiscovery.DiscoveryId))
                    {
                        newDiscovery.DiscoveryId = Guid.NewGuid().ToString("N");
                    }

                    if (newDiscovery.AddedTime == DateTime.MinValue)
                    {
                        newDiscovery.AddedTime = DateTime.Now;
                    }

                    DecryptPasswords(newDiscovery);

                    discoveriesForPost.Add(newDiscovery);
                }


                // Posted oldest first by AddedTime. The sort is not stable, so entries with equal
                // AddedTime may change order.
                discoveriesForPost.Sort((x, y) => DateTime.Compare(x.AddedTime, y.AddedTime));

                return await PostDiscoveryHelper.PostRequestWithResponse<IEnumerable<DiscoveryDetails>, bool>(discoverySettingsUrl, discoveriesForPost);
            }
            catch (Exception e)
            {
                logger.LogError(e, $"UpdateDiscoveryData failed");
                return false;
            }
        }

        /// <summary>
        /// Update GW discovery table with DORDALIX data
        /// Remove all GW scheduled tasks and replace with 
        /// DORDALIX data
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetDordalixDiscoveryData(string createdBy)
        {
            try
            {
                var svc = IoC.Instance().Get<IRegistryClient>().GetService(ServiceName.GATEWAY).Result;
                var strGetTaskDefinitionRoute = GatewayRoutes
                    .DiscoverySettingsUrl(svc.ServiceEndpoint.ToString());

                var result = await PostDiscoveryHelper.GetRequest<List<DiscoveryDetails>>(strGetTaskDefinitionRoute, (x) => { return Newtonsoft.Json.JsonConvert.DeserializeObject<List<DiscoveryDetails>>(x); });
                logger.LogDebug($"Number of retrieved discovery settings {result?.Count}");
                if (result == null)
                {
                    return false;
                }

                // Lists jobs by DiscoveryId so DeleteDiscoveryJobs can remove all of them,
                // including duplicates that share an ID.
                var discoveries = await GetDiscoveryScheduledTasks();

                DeleteDiscoveryJobs(discoveries.Select(task => task.JobName));

                foreach (var discovery in result)
                {
                    // Each detail is scheduled with startNow true. Its start time follows the
                    // rules in AddDiscoveryTask: last refresh plus interval, one interval later
                    // when a discovery is active, or immediately.
                    AddDiscoveryTask(discovery, createdBy);
                }

                return true;
            }
            catch (Exception e)
            {
                logger.LogError(e, $"GetDordalixDiscoveryData failed");
                return false;
            }
        }

        /// <summary>
        /// For each detail, first schedules the next periodic run one interval from now, then
        /// starts an immediate run of all details unless a discovery task is already active.
        /// </summary>
        public async Task<int> AddAndRunDiscoveryTask(List<DiscoveryDetails> discoveryDetails, string createdBy, DiscoveryType discoveryType)
        {
            foreach (var discoveryDetail in discoveryDetails)
            {
                if (string.IsNullOrWhiteSpace(discoveryDetail.DiscoveryId))
                {
                    discoveryDetail.DiscoveryId = Guid.NewGuid().ToString("N");
                }

                if (discoveryDetail.AddedTime == DateTime.MinValue)
                {
                    discoveryDetail.AddedTime = DateTime.Now;
                }

                // Decrypts in place, so the same objects passed to InitiateDiscovery below carry
                // the decrypted passwords.
                DecryptPasswords(discoveryDetail);

                var scheduleDiscovery = new Dictionary<string, object>
                {
                    { "DiscoveryDetails", discoveryDetail },
                    { "CreatedBy", createdBy },
                };

                var jobArguments = new JobArguments()
                {
                    Arguments = scheduleDiscovery
                };

                var discoveryInterval = IoC.Instance().GetRequiredService<IGatewayDataAccess>().GetDiscoveryInterval();
                // Unlike AddDiscoveryTask, this always waits a full interval, because the
                // immediate run below covers the current pass.
                var dNowTime = DateTime.Now.AddHours(discoveryInterval);

                var jobSchedule = new JobSchedule()
                {
                    Type = ScheduleType.ONETIME,
                    JobStartTime = dNowTime
                };

                var jobGuid = IoC.Instance().Get<IClusteredScheduler>().ScheduleJob<DiscoveryJob>(jobArguments,
                    jobSchedule);

                logger.LogDebug($"AddDiscoveryTask: Scheduled job: {jobGuid}");
            }

            // Returns -1 without running anything when GetActiveDiscoveryTaskId finds an active
            // task. The periodic jobs scheduled above stay in place either way.
            return GetActiveDiscoveryTaskId() != -1 ? -1 : await InitiateDiscovery(discoveryDetails, createdBy, discoveryType);
        }

        /// <summary>
        /// Recreates every discovery job so that its start time uses the current interval setting.
        /// This is needed after the interval changes.
        /// </summary>
        public async Task ReschedulePeriodicDiscoveries()
        {
            var scheduler = IoC.Instance().Get<IClusteredScheduler>();
            var jobDetails = await scheduler.GetClusteredJobs<DiscoveryJob>();

            // Remove old jobs.
            var jobIds = jobDetails.Select(x => x.Key.Name);
            // Jobs are unscheduled first, while the in-memory job details are reused below to
            // rebuild them.
            scheduler.UnscheduleJobs<DiscoveryJob>(jobIds);

            // Fill new jobs.
            var discoveryInterval = IoC.Instance().GetRequiredService<IGatewayDataAccess>().GetDiscoveryInterval();
            foreach (var jobDetail in jobDetails)
            {
                // Assumes every job carries DiscoveryDetails, because the value is used below
                // without a null check.
                var discoveryDetails = jobDetail.JobDataMap["DiscoveryDetails"] as DiscoveryDetails;
                string createdBy = jobDetail.JobDataMap["CreatedBy"] as string;

                // Example: last refresh at Unix 1,000,000 with a 12-hour interval starts at that
                // instant in local time plus 12 hours. A detail that never ran starts 12 hours
                // from now.
                var jobStartTime = discoveryDetails.LastRefreshTime > 0
                    ? DateTimeOffset.FromUnixTimeSeconds(discoveryDetails.LastRefreshTime).LocalDateTime.AddHours(discoveryInterval)
                    : DateTime.Now.AddHours(discoveryInterval);

                var jobSchedule = new JobSchedule()
                {
                    Type = ScheduleType.ONETIME,
                    JobStartTime = jobStartTime
                };

                // Overwritten only after the start time is computed, so the schedule uses the
                // previous refresh time while the stored detail records now.
                discoveryDetails.LastRefreshTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

                var scheduleDiscovery = new Dictionary<string, object>
                {
                    { "DiscoveryDetails", discoveryDetails},
                    { "CreatedBy", createdBy },
                };

                var jobArguments = new JobArguments()
                {
                    Arguments = scheduleDiscovery
                };

                IoC.Instance().Get<IClusteredScheduler>()
                     .ScheduleJob<DiscoveryJob>(jobArguments, jobSchedule);
            }
        }

        /// <summary>
        /// Starts an immediate run for the first job that has never run and then stops. Other
        /// never-run jobs wait for later calls.
        /// </summary>
        public async Task RunTasksEmptyRefreshTime()
        {
            var jobDetails = await IoC.Instance().Get<IClusteredScheduler>().GetClusteredJobs<DiscoveryJob>();

            foreach (var jobDetail in jobDetails)
            {
                var discoveryDetails = jobDetail.JobDataMap["DiscoveryDetails"] as DiscoveryDetails;

                if (discoveryDetails != null && discoveryDetails.LastRefreshTime == 0)
                {
                    string createdBy = jobDetail.JobDataMap["CreatedBy"] as string;

                    // Uses RunDiscoveryTask, so the detail is looked up again by DiscoveryId and
                    // runs as a DiscoverButton-type discovery.
                    await RunDiscoveryTask(new List<string>() { discoveryDetails.DiscoveryId }, createdBy);

                    return;
                }
            }
        }

        /// <summary>
        /// Keeps hostnames and unparseable strings exactly as given. Parseable IPs are dropped if
        /// they equal any broadcast or multicast address, and are otherwise re-emitted in
        /// normalised form.
        /// </summary>
        private List<string> RemoveBroadcastAddresses(IEnumerable<string> addresses, IEnumerable<IPAddress> broadcastAddresses)
        {
            var outAddresses = new List<string>();

            foreach(var address in addresses)
            {
                IPAddress ipAddress;
                if (IPAddress.TryParse(address, out ipAddress))
                {
                    if (!broadcastAddresses.Any(broadcast => broadcast.Equals(ipAddress)))
                    {
                        // Re-emitted through IPAddress.ToString, so "FE80:0:0:0:0:0:0:1" becomes
                        // "fe80::1". The later duplicate check in MergeTargets compares these
                        // normalised strings.
                        outAddresses.Add(ipAddress.ToString());
                    }
                }
                else
                {
                    outAddresses.Add(address);
                }
            }

            return outAddresses;
        }

        /// <summary>
        /// Decrypts and set all passwords.
        /// </summary>
        /// <param name="discoveryDetails">Discovery information.</param>
        private void DecryptPasswords(DiscoveryDetails discoveryDetails)
        {
            discoveryDetails.DeviceConnectionParams.LoginPassword = this.encryptor.Decrypt(discoveryDetails.DeviceConnectionParams.LoginPassword);

            discoveryDetails.DeviceConnectionParams.SnmpV3Password = this.encryptor.Decrypt(discoveryDetails.DeviceConnectionParams.SnmpV3Password);

            discoveryDetails.DeviceConnectionParams.CommandCenterPassword = this.encryptor.Decrypt(discoveryDetails.DeviceConnectionParams.CommandCenterPassword);
        }

        public async Task UpdateDeviceUseGWProxy(List<string> targetAddresses)
        {
            // Resolves the addresses to device IDs. The false argument is passed through to the
            // data access unchanged.
            var deviceIds = IoC.Instance().Get<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>().GetDeviceIds(targetAddresses, false);
            await UpdateDeviceUseGWProxyByIds(deviceIds);
        }
        
        /// <summary>
        /// Update Gateway Proxy setting for devices. Registered in given registration task.
        /// </summary>
        /// <param name="registrationTaskId"></param>
        /// <returns></returns>
        public async Task UpdateDeviceUseGWProxy(int registrationTaskId)
        {
            // Uses the keys of the successfully registered devices for that registration task as
            // the device IDs.
            var deviceIds = IoC.Instance().Get<IGatewayDataAccess>().GetSuccessfulRegisteredDevices(registrationTaskId).Keys;
            await UpdateDeviceUseGWProxyByIds(deviceIds);
        }

        /// <summary>
        /// Builds one report of gateway proxy state for registered devices with a supported agent
        /// and posts it only if at least one device qualifies.
        /// </summary>
        private async Task UpdateDeviceUseGWProxyByIds(IEnumerable<string> deviceIds)
        {
            var deviceDataAccess = IoC.Instance().Get<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess>();
            var gwDataAccess = IoC.Instance().Get<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess>();
            var registrationDataAccess = IoC.Instance().Get<SyreVo.DataAccess.Data.Abstract.IDeviceRegistrationDataAccess>();

            var discoveredDevices = new DiscoveredDevicesRequest();

            var defaultPort = IoC.Instance().Get<IOptions<OBROVIK.Utility.DomainModel.Application.AppSettings>>().Value?.DORDALIXConnectionPort;
            // The configured connection port is used, or 8081 when the setting or options value is
            // missing. A device counts as proxied only when its proxy port equals this.
            var port = defaultPort ?? 8081;

            foreach (var ip in deviceIds)
            {
                var agentVersion = registrationDataAccess.GetDeviceAgentVersion(ip);
                var registrationStatus = registrationDataAccess.GetDeviceRegistrationStatus(ip);

                // Add only supported ZenviVia versions.
                if (agentVersion.DeviceAgentVersionSupport == DeviceAgentVersionSupport.SupportedFull || agentVersion.DeviceAgentVersionSupport == DeviceAgentVersionSupport.SupportedProxy)
                {
                    // Status is defined as registered by printer.
                    if (registrationStatus.IsRegistered == true)
                    {
                        // This registration can be accomplished over gateway. Let's check if device knows about gateway.
                        if (registrationStatus.RegistrationType == RegistrationType.FromPrinter || registrationStatus.RegistrationType == RegistrationType.GatewayAutomatic
                            || registrationStatus.RegistrationType == RegistrationType.GatewayManually)
                        {
                            var proxySettings = gwDataAccess.GetDeviceProxySettings(ip);

                            // Missing proxy settings count as no error, so such a device is
                            // reported with the proxy Off because CompareHosts rejects a null
                            // host.
                            if (!(proxySettings?.HasError ?? false))
                            {
                                // On only if the device's proxy host resolves to an address shared
                                // with this machine's host name and the port matches. For example,
                                // the right host on port 8080 against 8081 gives Off.
                                var isRegisteredWithGwProxy = CompareHosts(proxySettings?.HostName, Dns.GetHostName()) && proxySettings?.Port == port;
                                // deviceInfo is used without a null check, so the device must
                                // exist in the device store.
                                var deviceInfo = deviceDataAccess.GetDeviceBaseInfo(ip);

                                var device = new DiscoveredDevice
                                {
                                    DeviceId = ip,
                                    SerialNumber = deviceInfo.SerialNumber,
                                    DeviceType = DeviceType.Printer,
                                    GatewayProxy = isRegisteredWithGwProxy ? OnOffType.On : OnOffType.Off
                                };

                                discoveredDevices.DiscoveredDevices.Add(device);
                            }
                        }
                    }
                }
            }

            if (discoveredDevices.DiscoveredDevices.Any())
            {
                // The integration service is created lazily through a factory from IoC, and the
                // whole batch is sent in a single call.
                await IoC.Instance().GetLazy<ITmmsIntegrationServiceFactory>().Value.CreateTmmsIntegrationService().PostDiscoveredDevicesInfoAsync(discoveredDevices);
            }
        }

        public async Task UpdatePollingIntervals()
        {
            var svc = IoC.Instance().Get<IRegistryClient>().GetService(ServiceName.GATEWAY).Result;
            // Sends a PUT to the gateway's update-polling route with no body.
            await PostHelper.PutRequest(GatewayRoutes.UpdatePollingUrl(svc.ServiceEndpoint.ToString()));
        }

        /// <summary>
        /// Asks the gateway to sync devices. All exceptions, including a failed registry lookup,
        /// are swallowed, so callers that discard the task cannot see a fault.
        /// </summary>
        public async Task SyncDevices()
        {
            try
            {
                var svc = IoC.Instance().Get<IRegistryClient>().GetService(ServiceName.GATEWAY).Result;
                await PostHelper.GetRequest<string>(GatewayRoutes.DeviceSyncUrl(svc.ServiceEndpoint.ToString()));
            }
            catch
            { }
        }

        /// <summary>
        /// Compares two hosts by their resolved addresses.
        /// </summary>
        /// <param name="host1">Host 1.</param>
        /// <param name="host2">Host 2.</param>
        /// <returns>True if the hosts share an address.</returns>
        private bool CompareHosts(string host1, string host2)
        {
            try
            {
                // Empty or null hosts never match, so a device without a proxy host is reported as
                // Off.
                if (string.IsNullOrEmpty(host1) || string.IsNullOrEmpty(host2))
                {
                    return false;
                }

                var ips1 = EnsureIPAddress(host1);
                var ips2 = EnsureIPAddress(host2);

                // Any shared address counts as the same host. For example, a literal IP equal to
                // one of this machine's resolved addresses matches its host name.
                return ips1.Any(ip => ips2.Any(ip.Equals));
            }
            catch (Exception e)
            {
                // DNS failures land here and make the comparison false instead of stopping the
                // whole proxy report.
                logger.SecureLogError(e, $"Fail to compare hosts {host1:secure}, {host2:secure}");
                return false;
            }
        }

        private IEnumerable<IPAddress> EnsureIPAddress(string address)
        {
            IPAddress ipAddress = null;
            // Literal IPs are returned without a DNS lookup. Names are resolved with a blocking
            // wait on the async DNS call.
            if (!IPAddress.TryParse(address, out ipAddress))
            {
                return Dns.GetHostAddressesAsync(address).Result;
            }

            return new List<IPAddress> { ipAddress };
        }
        #endregion
    }
}
