/*
 * Exposes the discovery worker controller in the service namespace, adding no members and passing
 * its own type as the generic argument.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using SyreVo.Worker.Discovery.Controllers;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;

namespace SyreVo.Service.Discovery.Controllers
{
    public class DiscoveryServiceController : DiscoveryWorkerController<DiscoveryServiceController>
    {
        /// <summary>
        /// Hands both dependencies straight to the base constructor.
        /// </summary>
        public DiscoveryServiceController(
            IRequestContainer requestContainer,
            ILogger<DiscoveryServiceController> logger)
            : base(requestContainer, logger)
        {
        }
    }
}
