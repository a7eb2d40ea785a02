/*
 * Schedules the periodic discovery job from a plain integer read as hours. The schedule is hourly
 * with a repetition interval of that many hours, and two values count as the same when equal.
 */
using SyreVo.Service.Gateway.DORDALIXSync.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using OBROVIK.Utility.Scheduler.Environment.Models;
using System;

namespace SyreVo.Service.Gateway.DORDALIXSync.Synchronizer
{
    public class PeriodicDiscoverySynchronizer : DORDALIXSyncBase<PeriodicDiscoveryJob, int>
    {
        protected override JobType JobType => Utility.DomainModel.Gateway.Enum.JobType.PeriodicDiscovery;

        protected override AgentProperty AgentProperty => AgentProperty.PeriodicDiscovery;

        protected override JobArguments CreateJobArgs(int model)
        {
            // Unlike the maintenance synchronizer, Arguments is left unset rather than given an
            // empty dictionary.
            return new JobArguments();
        }

        protected override JobSchedule CreateJobSchedule(int model)
        {
            // The integer becomes whole hours: a model of 6 gives TimeSpan(6, 0, 0), which repeats
            // every 6 hours.
            return new JobSchedule()
            {
                Type = ScheduleType.Hourly,
                RepetitionInterval = new TimeSpan(model, 0, 0)
            };
        }

        protected override bool IsModelSame(int existed, int model)
        {
            // Plain integer equality; any change in hours counts as a new model.
            return existed == model;
        }
    }
}
