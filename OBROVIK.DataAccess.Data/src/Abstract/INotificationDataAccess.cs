using OBROVIK.Utility.DomainModel.Notifications.Service.System;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// System notifications, table "Notification".
    /// </summary>
    public interface INotificationDataAccess
    {
        void AddNotification(SystemNotification notification);
    }
}
