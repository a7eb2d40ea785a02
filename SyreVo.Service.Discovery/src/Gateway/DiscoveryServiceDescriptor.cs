/*
 * Describes the discovery service by its service name and by the URI name that matches the
 * controller route, declaring an empty operation list.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.ServiceRegistry;

namespace SyreVo.Service.Gateway
{
    public class DiscoveryServiceDescriptor : ApplicationServiceDescriptor
    {
        public override ServiceName Name => ServiceName.SyreVoDiscoveryServiceName;

        public override IEnumerable<OperationType> Operations =>
            new List<OperationType>() {};

        public override string UriName => "gw-device-discovery-service";
    }
}
