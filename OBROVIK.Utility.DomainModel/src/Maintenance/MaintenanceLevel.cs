/*
 * Maintenance areas with explicit values 0 to 4, so stored or serialized numbers keep their
 * meaning even if the members are reordered.
 */
namespace OBROVIK.Utility.DomainModel.Maintenance
{
    public enum MaintenanceLevel
    {
        ConsolidationLayerMaintenance = 0,
        DataLakeMaintenance = 1,
        DataPipelineMaintenance = 2,
        DataMetricsMaintenance = 3,
        DataProfilingMaintenance = 4
    }
}
