using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Utility.Communication.Clients
{
    /// <summary>
    /// Registers this process's services with the registry host and looks services up by name.
    /// </summary>
    public class RegistryClient : IRegistryClient
    {
        private readonly string _registryHostUrl;

        private readonly string _serviceBaseUrl;

        /// <param name="registryHostUrl">Base URL of the process hosting the registry (the Master).</param>
        /// <param name="serviceBaseUrl">Base URL of this process; a service's endpoint is this URL + "/" + its uri name.</param>
        public RegistryClient(string registryHostUrl, string serviceBaseUrl)
        {
            _registryHostUrl = registryHostUrl.Split(';')[0].TrimEnd('/');
            _serviceBaseUrl = serviceBaseUrl.Split(';')[0].TrimEnd('/');
        }

        /// <summary>
        /// The service's endpoint; a service that registers while its process starts is waited for up to 15 s.
        /// </summary>
        public async Task<ServiceInfo> GetService(ServiceName serviceName)
        {
            ServiceInfo service;
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    service = await PostHelper.GetRequest<ServiceInfo>(ServiceRegistryRoutes.GetServiceUrl(_registryHostUrl, serviceName));
                    break;
                }
                catch (System.Net.Http.HttpRequestException) when (attempt < 15)
                {
                    await Task.Delay(1000);
                }
            }
            if (service == null)
            {
                throw new InvalidOperationException($"Service {serviceName} is not registered");
            }
            return service;
        }

        public async Task<ServiceInfo> GetService(OperationType operationType)
        {
            return await PostHelper.GetRequest<ServiceInfo>(ServiceRegistryRoutes.GetOperationServiceUrl(_registryHostUrl, operationType));
        }

        public async Task<IEnumerable<ServiceInfo>> GetServices(ApplicationEventType eventType)
        {
            return await PostHelper.GetRequest<List<ServiceInfo>>(ServiceRegistryRoutes.GetEventListenersUrl(_registryHostUrl, eventType));
        }

        public async Task RegisterService(string uriName, ServiceName serviceName, IEnumerable<OperationType> operations, IEnumerable<ApplicationEventType> events)
        {
            var info = new ServiceInfo
            {
                Name = serviceName,
                ServiceEndpoint = new Uri(_serviceBaseUrl + "/" + uriName),
                Operations = (operations ?? Enumerable.Empty<OperationType>()).ToList(),
                Events = (events ?? Enumerable.Empty<ApplicationEventType>()).ToList()
            };
            if (_registryHostUrl == _serviceBaseUrl)
            {
                // the registry's own process (the Master) registers its services before it listens
                ServiceRegistry.ServiceRegistryController.Add(info);
                return;
            }
            var response = await PostHelper.PostRequest(ServiceRegistryRoutes.GetRegisterUrl(_registryHostUrl), info);
            response.EnsureSuccessStatusCode();
        }
    }
}
