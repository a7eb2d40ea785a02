/*
 * Serves the gateway routes that other services call: reading and saving discovery settings,
 * updating polling intervals, syncing the device list, refreshing the local agent installer and
 * updating agent log settings. Each action forwards to the gateway service or to a service
 * resolved from the IoC container, and answers 200 when it completes. The gateway service and the
 * logger are looked up lazily, on their first use in each controller instance. UpdateLocalAgent
 * reports any failure as a CannotUpdate status in a 200 response instead of an error code.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.Communication.Routes;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.Controllers
{
    /// <summary>
    /// The gateway-service routes that other services call (discovery manager, local agent management, gateway logs worker).
    /// </summary>
    [ApplicationRoute(typeof(GatewayServiceDescriptor))]
    [UnhandledExceptionFilter(typeof(GatewayController))]
    public class GatewayController : Controller
    {
        /// <summary>
        /// The Lazy wrapper delays the container lookup until an action first reads Value, so an
        /// action that never touches the service does not resolve it.
        /// </summary>
        private readonly Lazy<IGatewayService> _lazyGatewayService = IoC.Instance().GetLazy<IGatewayService>();

        private readonly Lazy<ILogger<GatewayController>> _lazyLogger = IoC.Instance().GetLazy<ILogger<GatewayController>>();

        /// <summary>
        /// Discovery settings of DORDALIX
        /// </summary>
        [HttpGet]
        [Route(GatewayRoutes.DiscoverySettings)]
        [Produces(typeof(List<DiscoveryDetails>))]
        public async Task<IActionResult> GetDiscoverySettings()
        {
            return Ok(await _lazyGatewayService.Value.GetDORDALIXDiscoverySettings());
        }

        /// <summary>
        /// Saves the gateway's discovery settings to DORDALIX
        /// </summary>
        [HttpPost]
        [Route(GatewayRoutes.DiscoverySettings)]
        [Produces(typeof(bool))]
        public IActionResult SaveDiscoverySettings([FromBody] List<DiscoveryDetails> discoveryDetails)
        {
            // The save result is returned unchanged as the response body.
            return Ok(_lazyGatewayService.Value.SaveGWDiscoverySettingsToDORDALIX(discoveryDetails));
        }

        /// <summary>
        /// Updates the smart polling intervals
        /// </summary>
        [HttpPut]
        [Route(GatewayRoutes.UpdatePollingIntervals)]
        public IActionResult UpdatePollingIntervals()
        {
            // The polling-interval updater is resolved per call and not held in a field like the
            // gateway service.
            IoC.Instance().GetRequiredService<IPollingIntervalUpdator>().UpdateSmartPollingIntervals();
            return Ok();
        }

        /// <summary>
        /// Synchronizes the device list with DORDALIX
        /// </summary>
        [HttpGet]
        [Route(GatewayRoutes.DeviceSync)]
        [Produces(typeof(string))]
        public async Task<IActionResult> DeviceSync()
        {
            await _lazyGatewayService.Value.DeviceListSync();
            // An empty string is returned once the sync has been awaited to completion.
            return Ok(string.Empty);
        }

        /// <summary>
        /// Loads a newer local agent installer from DORDALIX
        /// </summary>
        [HttpGet]
        [Route(GatewayRoutes.UpdateLocalAgent)]
        [Produces(typeof(LocalAgentUpdateDetails))]
        public IActionResult UpdateLocalAgent()
        {
            try
            {
                bool updated = _lazyGatewayService.Value.UpdateLocalAgentInstaller();
                // A true result from the installer check maps to Updated, and false maps to
                // UpToDate.
                return Ok(new LocalAgentUpdateDetails { Status = updated ? LocalAgentUpdateStatus.Updated : LocalAgentUpdateStatus.UpToDate });
            }
            catch (Exception ex)
            {
                // The exception is logged, but the caller still receives 200 with CannotUpdate.
                _lazyLogger.Value.LogError(ex, "UpdateLocalAgent failed");
                return Ok(new LocalAgentUpdateDetails { Status = LocalAgentUpdateStatus.CannotUpdate });
            }
        }

        /// <summary>
        /// Updates the agent log settings
        /// </summary>
        [HttpGet]
        [Route(GatewayRoutes.UpdateAgentLogs)]
        [Produces(typeof(string))]
        public IActionResult UpdateAgentLogs()
        {
            _lazyGatewayService.Value.UpdateAgentLogs();
            return Ok(string.Empty);
        }
    }
}
