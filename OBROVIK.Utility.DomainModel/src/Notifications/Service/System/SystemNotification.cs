using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.Notifications.Service.System
{
    /// <summary>
    /// A notification of the system to its users.
    /// </summary>
    public class SystemNotification
    {
        public NotificationSystemType EventType { get; set; }

        public NotificationImportance Importance { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public IEnumerable<MessageArg> MessageArgs { get; set; }
    }
}
