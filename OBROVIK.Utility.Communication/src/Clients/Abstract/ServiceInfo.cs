using System;
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Utility.Communication.Clients.Abstract
{
    /// <summary>
    /// One entry of the service registry: the service, its absolute endpoint, its operations and the events it listens to.
    /// </summary>
    public class ServiceInfo
    {
        public ServiceName Name { get; set; }

        public Uri ServiceEndpoint { get; set; }

        public List<OperationType> Operations { get; set; } = new List<OperationType>();

        public List<ApplicationEventType> Events { get; set; } = new List<ApplicationEventType>();
    }
}
