/*
 * Declares the operation that reports a maintenance event for a given level.
 */
using OBROVIK.Utility.DomainModel.Maintenance;

namespace OBROVIK.Service.Maintenance.Abstract
{
    public interface IMaintenanceService
    {
        void SendMaintenanceEvent(MaintenanceLevel level);
    }
}
