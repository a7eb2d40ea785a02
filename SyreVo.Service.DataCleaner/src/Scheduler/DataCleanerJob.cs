/*
 * Quartz job that the clustered scheduler runs for the cleanup service; each run resolves the
 * cleanup service from the global IoC container and performs one full cleanup pass.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.Service.DataCleaner.Service.Abstract;
using Quartz;
using System.Threading.Tasks;

namespace SyreVo.Service.DataCleaner.Scheduler
{
    public class DataCleanerJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.Data_Cleaner_Service;

        public async Task Execute(IJobExecutionContext context)
        {
            var service = IoC.Instance().Get<IDataCleanerService>();
            service.CleanData();
        }
    }
}
