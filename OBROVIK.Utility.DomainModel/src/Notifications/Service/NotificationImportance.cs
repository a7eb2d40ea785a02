/*
 * Notification importance: INFORMATION is 0 and the default, High is 1.
 */
namespace OBROVIK.Utility.DomainModel.Notifications.Service
{
    public enum NotificationImportance
    {
        INFORMATION = 0,
        High = 1
    }
}
