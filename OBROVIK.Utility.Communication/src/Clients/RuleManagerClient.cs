/*
 * Looks up the service registered under ServiceName.NotificationService through the registry
 * client and returns its endpoint; the registry is asked again on each call, and nothing is cached
 * here.
 */
using System;
using System.Threading.Tasks;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Utility.Communication.Clients
{
    public class RuleManagerClient : IRuleManagerClient
    {
        private readonly IRegistryClient _registryClient;

        public RuleManagerClient(IRegistryClient registryClient)
        {
            _registryClient = registryClient;
        }

        public async Task<Uri> GetServiceEndpoint()
        {
            return (await _registryClient.GetService(ServiceName.NotificationService)).ServiceEndpoint;
        }
    }
}
