using System.Collections.Generic;
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Utility.Communication.Clients.Abstract
{
    /// <summary>
    /// Client of the service registry that the Master hosts (routes under "service-registry").
    /// </summary>
    public interface IRegistryClient
    {
        Task<ServiceInfo> GetService(ServiceName serviceName);

        /// <summary>The service that executes the operation type (the worker the task manager hands it to).</summary>
        Task<ServiceInfo> GetService(OperationType operationType);

        Task<IEnumerable<ServiceInfo>> GetServices(ApplicationEventType eventType);

        Task RegisterService(string uriName, ServiceName serviceName, IEnumerable<OperationType> operations, IEnumerable<ApplicationEventType> events);
    }
}
