using Quartz;

namespace OBROVIK.Utility.Scheduler.Environment.Abstract
{
    /// <summary>
    /// A Quartz job that names the scheduler it belongs to.
    /// </summary>
    public interface IClusteredJob : IJob
    {
        ClusteredSchedulerType Scheduler { get; }
    }
}
