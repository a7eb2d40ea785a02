/*
 * Contract for creating the recurring maintenance jobs, one for each level.
 */
using OBROVIK.Utility.DomainModel.Maintenance;

namespace OBROVIK.Service.Maintenance.Scheduler.Abstract
{
    public interface IMaintenanceScheduler
    {
        void InitializeMaintenanceJobs();
        void ScheduleMaintenanceJob(MaintenanceLevel level);
    }
}
