/*
 * Takes an application event at notifications-service/events/report and asks the registry for
 * every service that listens to its type. It then posts the event to each listener's events/notify
 * route, one listener after another. A listener's status code is only logged, so the reporter gets
 * 200 whatever the listeners answer. An exception from a post ends the loop and fails the request.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.DomainModel.Event;

namespace OBROVIK.Utility.Communication.RuleManager
{
    /// <summary>
    /// The rule manager: an application event reported here is handed on to every service registered as listening to its type.
    /// </summary>
    [Route("notifications-service")]
    [AllowAnonymous]
    public class RuleManagerController : Controller
    {
        private readonly IRegistryClient _registryClient;

        private readonly ILogger<RuleManagerController> _logger;

        public RuleManagerController(IRegistryClient registryClient, ILogger<RuleManagerController> logger)
        {
            _registryClient = registryClient;
            _logger = logger;
        }

        [HttpPost("events/report")]
        public async Task<IActionResult> Report([FromBody] ApplicationEvent applicationEvent)
        {
            // A missing body binds to null and gets a 400 before any registry lookup.
            if (applicationEvent == null)
            {
                return BadRequest();
            }
            foreach (var listener in await _registryClient.GetServices(applicationEvent.EventType))
            {
                // The URL is the listener's endpoint joined to EventRoutes.Notify with one slash;
                // the event itself is the JSON body.
                var response = await PostHelper.PostRequest(RuleRoutes.TaskRouteHelper(listener.ServiceEndpoint.ToString(), EventRoutes.Notify), applicationEvent);
                _logger.LogDebug($"Event {applicationEvent.EventType} handed to {listener.Name}: {response.StatusCode}");
            }
            return Ok();
        }
    }
}
