using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using System;

namespace SyreVo.Service.Gateway.DORDALIXSync
{
    /// <summary>
    /// Provide an access to Manage ReservedTasks ScheduleJobs 
    /// </summary>
    public interface IReservedTaskScheduler
    {
        /// <summary>
        /// Start the pulling scheduler job. 
        /// </summary>
        /// <param name="firstStartOffset">First time offset</param>
        /// <returns></returns>
        bool StartReservedSyncJob(TimeSpan firstStartOffset);

        void StopReservedSyncJob();

        /// <summary>
        /// This method will create job with service type to KAFIS sync. 
        /// </summary>
        /// <param name="task">KAFIS reservedTask data</param>
        void ScheduleTask(ReservedTask task);

        /// <summary>
        /// This method will create job with service type to KAFIS sync for only for FirmwareUpgrade mechanism.
        /// </summary>
        /// <param name="task">KAFIS reservedTask data</param>
        /// <param name="skipPreprinting">skipPreprinting</param>
        void ScheduleAutoFirmwareUpgradeTask(ReservedTask task, bool skipPreprinting = false);

        /// <summary>
        /// This method will remove job for given kafis reservedTask data. 
        /// </summary>
        /// <param name="task">KAFIS reservedTask data</param>
        void UnscheduleTask(ReservedTask task);
    }
}
