/*
 * Describes the notifications service to the service registry: its name, its URI segment and an
 * empty operation list.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.ServiceRegistry;

namespace OBROVIK.Service.Notifications
{
    public class NotificationsServiceDescriptor : ApplicationServiceDescriptor
    {
        public override ServiceName Name => ServiceName.NotificationsService;

        /// <summary>
        /// A new empty list is built on every read.
        /// </summary>
        public override IEnumerable<OperationType> Operations => new List<OperationType>();

        public override string UriName => "notifications-service";
    }
}
