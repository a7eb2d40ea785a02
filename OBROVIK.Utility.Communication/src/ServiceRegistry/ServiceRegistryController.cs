using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Routes;

namespace OBROVIK.Utility.Communication.ServiceRegistry
{
    /// <summary>
    /// The service registry the Master hosts: services register their endpoint and are found by their ServiceName; other
    /// instances of the cluster restart or shut down this one through it (OBROVIK.Service.Clustering's ClusteringService).
    /// </summary>
    [Route(ServiceRegistryRoutes.MainRoute)]
    public class ServiceRegistryController : Controller
    {
        private static readonly ConcurrentDictionary<int, ServiceInfo> Services = new ConcurrentDictionary<int, ServiceInfo>();

        [AllowAnonymous]
        [HttpPost("services")]
        public IActionResult Register([FromBody] ServiceInfo service)
        {
            if (service?.ServiceEndpoint == null)
            {
                return BadRequest();
            }
            Add(service);
            return Ok();
        }

        /// <summary>
        /// Registers a service; registered again at the same endpoint (by its descriptor and by its activator), it keeps
        /// the operations and events of both.
        /// </summary>
        internal static void Add(ServiceInfo service)
        {
            if (Services.TryGetValue((int)service.Name, out ServiceInfo known) && known.ServiceEndpoint == service.ServiceEndpoint)
            {
                service.Operations = known.Operations.Union(service.Operations).ToList();
                service.Events = known.Events.Union(service.Events).ToList();
            }
            Services[(int)service.Name] = service;
        }

        [AllowAnonymous]
        [HttpGet("services/{name}")]
        public IActionResult GetService(int name)
        {
            return Services.TryGetValue(name, out var service) ? (IActionResult)Json(service) : NotFound();
        }

        [AllowAnonymous]
        [HttpGet("operations/{operationType}")]
        public IActionResult GetOperationService(int operationType)
        {
            var service = Services.Values.FirstOrDefault(x => x.Operations.Any(o => (int)o == operationType));
            return service != null ? (IActionResult)Json(service) : NotFound();
        }

        [AllowAnonymous]
        [HttpGet("events/{eventType}")]
        public IActionResult GetEventListeners(int eventType)
        {
            return Json(Services.Values.Where(x => x.Events.Any(e => (int)e == eventType)).ToList());
        }

        /// <summary>Restarts this instance once the answer is sent: the Master starts again, and its Replica with it.</summary>
        [Authorize]
        [HttpPost("restart")]
        public IActionResult Restart([FromServices] IHostRestarter restarter)
        {
            Response.OnCompleted(() => { restarter.Restart(); return Task.CompletedTask; });
            return Ok();
        }

        /// <summary>Stops this instance once the answer is sent: the Master stops, and its Replica with it.</summary>
        [Authorize]
        [HttpPost("shutdown")]
        public IActionResult Shutdown([FromServices] IHostApplicationLifetime lifetime)
        {
            Response.OnCompleted(() => { lifetime.StopApplication(); return Task.CompletedTask; });
            return Ok();
        }
    }
}
