/*
 * Starts a discovery job on the dispatcher service and returns its numeric task id. The registry
 * client gives the dispatcher's endpoint, and the discovery task route is built from it. The
 * discovery groups are posted through PostHelper together with the discovery type as a string, and
 * the response body is parsed as an integer. The response is disposed after it has been read.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using OBROVIK.Utility.DomainModel.Service;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Discovery;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DiscoveryRoutes = SyreVo.Utility.Communication.Routes.Discovery;

namespace SyreVo.Service.Gateway.Service
{
    internal class TaskHelper : ITaskHelper
    {
        private readonly IRegistryClient _registryClient;
        private readonly ILogger<TaskHelper> _logger;
        public TaskHelper(IRegistryClient registryClient, ILogger<TaskHelper> logger)
        {
            _registryClient = registryClient;
            _logger = logger;
        }

        public async Task<int> StartDiscoveryTask(IReadOnlyCollection<DiscoveryDetails> discoveryGroups, DiscoveryType discoveryType)
        {
            _logger.LogInformation($"CreateDiscoveryTask(): type={discoveryType}, groups={discoveryGroups.Count}");

            // The dispatcher's address is looked up for each call instead of being stored.
            var dispatcherService = await _registryClient.GetService(ServiceName.Dispatcher);
            var url = DiscoveryRoutes.DiscoveryTask(dispatcherService.ServiceEndpoint.ToString());

            _logger.LogInformation($"CreateDiscoveryTask(): post request");
            // nameof gives the key "discoveryType"; its value is the enum name from ToString.
            using (var result = await PostHelper.PostRequest<IEnumerable<DiscoveryDetails>>(url, discoveryGroups, new Dictionary<string, string>
            {
                { nameof(discoveryType), discoveryType.ToString() }
            }))
            {
                // A response body that is not an integer makes Convert.ToInt32 throw
                // FormatException, and that exception is passed on to the caller.
                var taskId = Convert.ToInt32(await result.Content.ReadAsStringAsync());
                _logger.LogInformation($"CreateDiscoveryTask(): taskId={taskId}");

                return taskId;
            }
        }
    }
}
