/*
 * Source of a system notification: DISCOVERY (0, the default) or LicensingStatus (1).
 */
namespace OBROVIK.Utility.DomainModel.Notifications.Service.System
{
    public enum NotificationSystemType
    {
        DISCOVERY = 0,
        LicensingStatus = 1
    }
}
