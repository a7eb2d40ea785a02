/*
 * Registers the gateway service in the service registry under the Gateway name, with URI segment
 * "gateway-service" and an empty list of operations.
 */
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.ServiceRegistry;
using System.Collections.Generic;

namespace SyreVo.Service.Gateway
{
    public class GatewayServiceDescriptor : ApplicationServiceDescriptor
    {
        public override ServiceName Name => ServiceName.Gateway;
        public override IEnumerable<OperationType> Operations => new List<OperationType>();

        public override string UriName => "gateway-service";
    }
}
