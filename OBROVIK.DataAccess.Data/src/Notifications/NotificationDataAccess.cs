/*
 * Writes each system notification as a new row in the Notification table. Every call opens its own
 * controller for the single insert and disposes it when the using block ends, so calls share no
 * connection or transaction.
 */
using OBROVIK.Utility.Ioc;
using Newtonsoft.Json;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.Utility.DomainModel.Notifications.Service.System;
using System;

namespace OBROVIK.DataAccess.Data.Notifications
{
    /// <summary>
    /// Stores system notifications in the "Notification" table.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(INotificationDataAccess))]
    public class NotificationDataAccess : BaseDataAccess, INotificationDataAccess
    {
        public void AddNotification(SystemNotification notification)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // EventType and Importance are stored as their integer codes. MessageArgs is
                // stored as JSON text, or passed as null when absent. created_time is the UTC
                // clock at the moment of the insert, not a time carried by the notification.
                db.ExecuteNonQuery("INSERT INTO \"Notification\"(\"event_type\",\"importance\",\"title\",\"message\",\"message_args\",\"created_time\")"
                    + "VALUES(@eventType,@importance,@title,@message,@messageArgs,@createdTime)",
                    db.CreateParameter("eventType", (int)notification.EventType),
                    db.CreateParameter("importance", (int)notification.Importance),
                    db.CreateParameter("title", notification.Title),
                    db.CreateParameter("message", notification.Message),
                    db.CreateParameter("messageArgs", notification.MessageArgs == null ? null : JsonConvert.SerializeObject(notification.MessageArgs)),
                    db.CreateParameter("createdTime", DateTime.UtcNow));
            }
        }
    }
}
