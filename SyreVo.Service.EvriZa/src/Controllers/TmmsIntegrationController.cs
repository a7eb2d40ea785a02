/*
 * Exposes HTTP endpoints under the tmms-integration route that turn a posted array of device ids
 * into a scheduled task, and that report which operations the worker offers. Both POST actions
 * follow one path: reject a null or empty body, read the caller's login from the authentication
 * context, then pass the ids, a fixed operation type and that login to the injected scheduling
 * service. Each returns the int that service yields and writes it to the debug log. The GET action
 * builds its answer in place without calling the service.
 */
using SyreVo.Service.EvriZa.Abstract;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Communication.Helpers;
using Microsoft.AspNetCore.Mvc;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Worker.Base.RequestProcessing.Abstract;
using SyreVo.Worker.EvriZa.Controllers;
using Microsoft.Extensions.Logging;
using Swashbuckle.SwaggerGen.Annotations;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyreVo.Service.EvriZa.Controllers
{
    [Route("tmms-integration")]
    public sealed class TmmsIntegrationController : TmmsIntegrationWorkerController<TmmsIntegrationController>
    {
        readonly ITmmsIntegrationApiService _tmmsIntegrationService;

        public TmmsIntegrationController(IRequestContainer requestContainer, ITmmsIntegrationApiService tmmsIntegrationService, ILogger<TmmsIntegrationController> logger) : base(requestContainer, logger)
        {
            _tmmsIntegrationService = tmmsIntegrationService;
        }


        [HttpPost]
        [Route("consumables/schedule")]
        [Produces(typeof(int))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(int))]
        [VersionsAttribute("v1.1")]
        public async Task<IActionResult> PostDeviceConsumables([FromBody] string[] deviceIds)
        {
            // A JSON body of [] is rejected with 400 just like a missing body, so this action
            // never schedules a task without targets.
            if (deviceIds == null || deviceIds.Any() == false)
                return BadRequest("deviceIds is null or empty");
            var userId = HttpContext.Authentication.GetUserLogin();
            var routeId = await _tmmsIntegrationService.ScheduleTask(deviceIds, OperationType.PostDeviceConsumables, userId);
            // Each id goes through LogProtector.Hash before serialization, so raw device ids stay
            // out of the debug log.
            logger.LogDebug(string.Format("PostDeviceConsumables({0}) returned {1}", JsonHelpers.Serialize(deviceIds?.Select(x => LogProtector.Hash(x))), routeId));
            return Ok(routeId);
        }

        [HttpPost]
        [Route("counters/schedule")]
        [Produces(typeof(int))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(int))]
        [VersionsAttribute("v1.1")]
        public async Task<IActionResult> PostDeviceCounters([FromBody] string[] deviceIds)
        {
            if (deviceIds == null || deviceIds.Any() == false)
                return BadRequest("deviceIds is null or empty");
            var userId = HttpContext.Authentication.GetUserLogin();
            // Same flow as the consumables action; only the operation type handed to the service
            // differs.
            var routeId = await _tmmsIntegrationService.ScheduleTask(deviceIds, OperationType.PostDeviceCounters, userId);
            logger.LogDebug(string.Format("PostDeviceCounters({0}) returned {1}", JsonHelpers.Serialize(deviceIds?.Select(x => LogProtector.Hash(x))), routeId));
            return Ok(routeId);
        }

        [HttpGet]
        [Route("alerts/operations")]
        [Produces(typeof(List<Operation>))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(List<Operation>))]
        [VersionsAttribute("v1.1")]
        public async Task<IActionResult> GetOperations()
        {
            // The answer is fixed: a single NotifyAlerts operation with empty parameters, whatever
            // the request holds.
            var operations = new List<Operation>() { new Operation { Type = OperationType.NotifyAlerts, Parameters = string.Empty } };
            return Ok(operations);
        }
    }
}
