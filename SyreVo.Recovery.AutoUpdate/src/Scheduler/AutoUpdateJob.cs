/*
 * Runs the application updater when the scheduler fires. The updater is resolved from the
 * container on each run, and the run does nothing if none is registered. Any failure is printed to
 * the console and rethrown as a Quartz JobExecutionException with immediate refire turned off.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using SyreVo.Recovery.AutoUpdate.Updater.Abstract;
using Quartz;
using System;
using System.Threading.Tasks;

namespace SyreVo.Recovery.AutoUpdate.Scheduler
{
    public class AutoUpdateJob : IClusteredJob
    {
        public ClusteredSchedulerType Scheduler => ClusteredSchedulerType.System;

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                IAppUpdater appUpdater = IoC.Instance().Get<IAppUpdater>();
                if (appUpdater != null)
                {
                    await appUpdater.UpdateApplication();
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw new JobExecutionException(ex, false);
            }
        }
    }
}
