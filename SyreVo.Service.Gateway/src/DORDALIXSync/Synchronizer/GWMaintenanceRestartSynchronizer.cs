/*
 * Schedules the gateway maintenance restart job from a model holding a restart time. The overrides
 * give the job and agent property kinds, empty job arguments, and a weekly Monday schedule
 * starting today at the model's time. Models count as the same when their RestartTime values are
 * equal.
 */
using SyreVo.Service.Gateway.DORDALIXSync.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using OBROVIK.Utility.Scheduler.Environment.Models;
using System;
using System.Collections.Generic;

namespace SyreVo.Service.Gateway.DORDALIXSync.Synchronizer
{
    public class GWMaintenanceRestartSynchronizer : DORDALIXSyncBase<GWMaintenanceRestartJob, GWMaintenanceRestartModel>
    {
        protected override JobType JobType => JobType.GWMaintenanceRestart;
        protected override AgentProperty AgentProperty => AgentProperty.GWMaintenanceRestart;

        protected override JobArguments CreateJobArgs(GWMaintenanceRestartModel model)
        {
            // An empty, non-null argument dictionary; the restart job takes no parameters.
            return new JobArguments()
            {
                Arguments = new Dictionary<string, string>()
            };
        }

        protected override JobSchedule CreateJobSchedule(GWMaintenanceRestartModel model)
        {
            // Today's local date is combined with the converted time. For example, a time
            // converting to 02:30:00 gives a start at today 02:30:00, repeating each Monday.
            var today = DateTime.Today;
            var time = ToTimeSpan(model.RestartTime);
            return new JobSchedule()
            {
                Type = ScheduleType.Weekly,
                DayOfWeeks = new DayOfWeek[] { DayOfWeek.Monday },
                JobStartTime = new DateTime(today.Year, today.Month, today.Day,
                    time.Hours, time.Minutes, time.Seconds)
            };
        }

        /// <summary>
        /// Only RestartTime is compared, so a change in any other field of the model is not treated
        /// as a difference.
        /// </summary>
        protected override bool IsModelSame(GWMaintenanceRestartModel existed, GWMaintenanceRestartModel model)
        {
            return existed.RestartTime.Equals(model.RestartTime);
        }
    }
}
