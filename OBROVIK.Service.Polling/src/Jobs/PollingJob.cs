/*
 * A job run by the device-data clustered scheduler. On each firing it reads the category name from
 * the job data and has the polling service create that category's polling task.
 */
using System;
using System.Threading.Tasks;
using OBROVIK.Service.Polling.Services;
using OBROVIK.Utility.DomainModel.Polling.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Quartz;

namespace OBROVIK.Service.Polling.Jobs
{
    public class PollingJob : IClusteredJob
    {
        public const string CategoryKey = "Category";

        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.DeviceDataJobScheduler;

        public Task Execute(IJobExecutionContext context)
        {
            // The string was written by ScheduleJobs as category.ToString(), so Enum.Parse maps it
            // back.
            return IoC.Instance().Get<PollingService>().SchedulePollingTask(Enum.Parse<PollingCategory>(context.MergedJobDataMap.GetString(CategoryKey)));
        }
    }
}
