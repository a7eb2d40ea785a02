using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Quartz;

namespace SyreVo.Service.Gateway.DORDALIXSync.Jobs
{
    public class AutoUpgradeJob : IClusteredJob
    {
    }
}
