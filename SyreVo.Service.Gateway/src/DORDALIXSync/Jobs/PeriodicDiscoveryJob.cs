/*
 * Clustered job bound to the System scheduler type whose Execute returns a completed task and does
 * nothing with the context.
 */
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Quartz;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    public class PeriodicDiscoveryJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.System;

        /// <summary>
        /// Task.CompletedTask is returned directly; the job has no side effects.
        /// </summary>
        public System.Threading.Tasks.Task Execute(IJobExecutionContext context) => System.Threading.Tasks.Task.CompletedTask;
    }
}
