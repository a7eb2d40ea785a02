/*
 * Describes the local agent management service to the service registry: its service name, its URI
 * segment "device-agent-management", and the discovery, install and uninstall operations it
 * accepts. Each read of Operations builds a new list.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.ServiceRegistry;

namespace SyreVo.Service.LocalAgentManagement
{
    internal class LocalAgentManagementServiceDescriptor : ApplicationServiceDescriptor
    {
        public override ServiceName Name => ServiceName.LocalAgentManagementService;

        public override IEnumerable<OperationType> Operations => new List<OperationType> { OperationType.DiscoverHosts, OperationType.InstallLocalAgent, OperationType.UninstallLocalAgent };

        public override string UriName => "device-agent-management";
    }
}
