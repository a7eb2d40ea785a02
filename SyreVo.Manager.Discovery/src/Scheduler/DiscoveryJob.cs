/*
 * Runs one scheduled discovery as a Quartz job. It reads the DiscoveryDetails and the creator from
 * the merged job data, and it returns at once when the run is flagged as newly added. Otherwise it
 * starts discovery through IDiscoveryManager, unless another run or an active task already covers
 * the same DiscoveryId. A static dictionary records which run owns each DiscoveryId. The owner
 * resets its entry to null in a finally block, whether discovery started, was skipped or threw.
 */
using Microsoft.Extensions.Logging;
using SyreVo.Manager.Discovery.Services;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.Utility.DomainModel.Discovery;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using Quartz;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace SyreVo.Manager.Discovery.Scheduler
{
    /// <summary>
    /// Quartz stops runs of the same job key from overlapping. The dictionary below also guards
    /// runs from different job keys that share a DiscoveryId.
    /// </summary>
    [DisallowConcurrentExecution]
    public class DiscoveryJob : IClusteredJob
    {
        /// <summary>
        /// Shared by every job instance in the process; a null or empty value means no run
        /// currently owns that DiscoveryId.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> _lockDictionary = new ConcurrentDictionary<string, string>();
        private readonly ILogger<DiscoveryJob> logger = IoC.Instance().Get<ILogger<DiscoveryJob>>();
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.LocalServer;

        public async Task Execute(IJobExecutionContext context)
        {
            bool isNewlyAdded = false;
            // A missing flag counts as false, so ordinary triggers carry on.
            if (context.MergedJobDataMap.ContainsKey("AddedJob"))
            {
                isNewlyAdded = (bool)context.MergedJobDataMap["AddedJob"];
            }

            if (isNewlyAdded)
            {
                return;
            }

            var details = (DiscoveryDetails)context.MergedJobDataMap["DiscoveryDetails"];
            var createdBy = context.MergedJobDataMap["CreatedBy"]?.ToString();

            var prefix = Guid.NewGuid().ToString("N");

            logger.LogDebug("Scheduled discovery started with id " + details.DiscoveryId + ", guid " + prefix);

            // Claims ownership: a new key, or a null or empty value, takes this run's guid, and
            // otherwise the current owner's guid is kept. Example: run 1 stores guid A, then run 2
            // for the same id finds A, keeps it, sees that A is not its own guid B, and only logs.
            _lockDictionary.AddOrUpdate(details.DiscoveryId, prefix,
                  (id, oldValue) => string.IsNullOrEmpty(oldValue) ? prefix : oldValue);

            if (_lockDictionary[details.DiscoveryId] == prefix)
            {

                try
                {
                    var scheduler = IoC.Instance().Get<IDiscoveryManager>();

                    var activeSchedules = scheduler.GetActiveDiscoveryTasksIds();
                    if (activeSchedules != null)
                    {
                        foreach (var activeId in activeSchedules)
                        {
                            if (activeId != -1)
                            {
                                var request = scheduler.GetTaskRequest(activeId);
                                // An active task whose request already lists this DiscoveryId
                                // makes the run return early, and the finally block still releases
                                // the claim.
                                if (request?.DiscoveryDetailsToTargets?.Select(pair => pair.Key?.DiscoveryId)
                                    .Contains(details.DiscoveryId) == true)
                                {
                                    logger.LogDebug("Discovery id " + details.DiscoveryId + ", already running");
                                    return;
                                }
                            }
                        }
                    }
                    // Passes a single-item list and DiscoveryType.SchedulerIp, so the manager
                    // starts only this one discovery.
                    await scheduler.InitiateDiscovery(new System.Collections.Generic.List<DiscoveryDetails> { details }, createdBy, DiscoveryType.SchedulerIp);
                }
                finally
                {
                    // Setting null instead of removing the key releases the claim, because the
                    // AddOrUpdate rule above treats null as free for the next run.
                    _lockDictionary[details.DiscoveryId] = null;
                }
            }
            else
                logger.LogDebug("Scheduled discovery alredy executing with id " + details.DiscoveryId + ", guid " + _lockDictionary[details.DiscoveryId]);
        }
    }
}
