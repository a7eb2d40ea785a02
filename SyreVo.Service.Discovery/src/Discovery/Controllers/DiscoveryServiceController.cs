/*
 * Serves the discovery interval over HTTP, keeping the locally stored value and the DORDALIX agent
 * setting in step. Both endpoints reschedule periodic discoveries only when the stored value
 * actually changes.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Manager.Discovery.Services;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.Communication.Proxy;

namespace SyreVo.Service.Discovery.Controllers
{
    [Authorize]
    [Route("gw-device-discovery-service")]
    public class DiscoveryServiceController : SyreVo.Worker.Discovery.Controllers.DiscoveryWorkerController<DiscoveryServiceController>
    {
        public DiscoveryServiceController(IRequestContainer requestContainer, ILogger<DiscoveryServiceController> logger)
            : base(requestContainer, logger) { }

        [HttpGet("discovery-interval")]
        public async Task<IActionResult> GetDiscoveryInterval()
        {
            GetAgentResponse agentDataFromDORDALIX = await IoC.Instance()
                .GetRequiredService<IGatewayService>()
                .GetAgentDataFromDORDALIX(null);
            // A chain of property reads, so a null anywhere along the agent details path throws
            // before the stored value is consulted.
            int? intervalFromDordalix = agentDataFromDORDALIX.AgentDetails.AgentConfiguration.AgentSetting.discoveryInterval;
            var gatewayDataAccess = IoC.Instance().GetRequiredService<IGatewayDataAccess>();
            int intervalFromDb = gatewayDataAccess.GetDiscoveryInterval();
            // The agent setting wins when present: remote 12 with stored 24 stores 12, reschedules
            // and returns 12; a missing remote value leaves 24 untouched and returns it.
            if (intervalFromDordalix != null && intervalFromDb != intervalFromDordalix)
            {
                gatewayDataAccess.SetDiscoveryInterval((int)intervalFromDordalix);
                var discoveryManager = IoC.Instance().GetRequiredService<IDiscoveryManager>();
                await discoveryManager.ReschedulePeriodicDiscoveries();
            }
            return Ok(intervalFromDordalix ?? intervalFromDb);
        }
        
        [HttpPost("discovery-interval")]
        public async Task<IActionResult> SetDiscoveryInterval([FromBody] SetDiscoveryIntervalRequest request)
        {
            var gatewayDataAccess = IoC.Instance().GetRequiredService<IGatewayDataAccess>();
            // An unchanged value skips the store write and the rescheduling, so repeated posts of
            // the same interval do no rescheduling work.
            if (gatewayDataAccess.GetDiscoveryInterval() != request.DiscoveryInterval)
            {
                gatewayDataAccess.SetDiscoveryInterval(request.DiscoveryInterval);
                var discoveryManager = IoC.Instance().GetRequiredService<IDiscoveryManager>();
                await discoveryManager.ReschedulePeriodicDiscoveries();
            }
            // Runs on every post, whether or not the stored value changed.
            await IoC.Instance().GetRequiredService<IGatewayService>().SendDiscoveryIntervalToDordalix();
            return Ok();
        }
    }
}
