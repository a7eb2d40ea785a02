/*
 * Maintenance event arguments carrying the MaintenanceLevel; when unset, the level is
 * ConsolidationLayerMaintenance (0).
 */
using OBROVIK.Utility.DomainModel.Maintenance;

namespace OBROVIK.Utility.DomainModel.Event.EventArgsModel
{
    public class MaintenanceEventModel : ApplicationEventModel
    {
        public MaintenanceLevel Level { get; set; }
    }
}
