/*
 * Gives DORDALIXSyncBase the job type, agent property and three hooks for the agent log submission
 * job. The job arguments are always an empty dictionary, the job runs on a daily schedule, and a
 * stored model counts as unchanged when its ReportingTime is equal.
 */
using OBROVIK.Utility.Scheduler.Environment.Models;
using SyreVo.Service.Gateway.DORDALIXSync.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using System;

namespace SyreVo.Service.Gateway.DORDALIXSync.Synchronizer
{
    public class AgentLogSubmissionSynchronizer : DORDALIXSyncBase<AgentLogSubmissionJob, LogSubmission>
    {
        protected override JobType JobType => JobType.AgentLogSubmissionReport;


        protected override AgentProperty AgentProperty => AgentProperty.agentLogSubmissionSetting;

        protected override JobArguments CreateJobArgs(LogSubmission model)
        {
            return new JobArguments()
            {
                Arguments = new System.Collections.Generic.Dictionary<string, string>()
            };
        }

        /// <summary>
        /// ReportingTime becomes a time of day on today's UTC date and is then converted to local
        /// time, because ToLocalTime treats the unspecified-kind DateTime as UTC; for example,
        /// 02:30:00 on a UTC+8 host gives 10:30 local.
        /// </summary>
        protected override JobSchedule CreateJobSchedule(LogSubmission model)
        {
            var now = DateTime.UtcNow;
            var ts = this.ToTimeSpan(model.ReportingTime);

            return new JobSchedule()
            {
                Type = ScheduleType.DailyBasis,
                JobStartTime = new DateTime(now.Year, now.Month, now.Day, ts.Hours, ts.Minutes, ts.Seconds).ToLocalTime()
            };
        }

        /// <summary>
        /// A change to any other LogSubmission field is not seen here.
        /// </summary>
        protected override bool IsModelSame(LogSubmission existed, LogSubmission model)
        {
            return existed.ReportingTime.Equals(model.ReportingTime);
        }       
    }
}
