/*
 * Implicit values 0 to 3 follow the declared order, so reordering the members changes them.
 */
namespace OBROVIK.Utility.DomainModel.Device.Alerts.Enum
{
    public enum AlertCode
    {
        MaintenanceKitFull,
        MaintenanceKitNearfull,
        WasteTonerFull,
        WasteTonerMistake
    }
}
