using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.DomainModel.Event;

namespace OBROVIK.Utility.EventBase.Controllers
{
    /// <summary>
    /// Base of the controllers that take application events from the rule manager (POST "events/notify" under their route).
    /// </summary>
    public abstract class EventDependendController<T> : Controller where T : EventDependendController<T>
    {
        protected readonly ILogger<T> logger;

        /// <summary>The same logger under the name SyreVo.Manager.Discovery's controller uses.</summary>
        protected ILogger<T> _logger => logger;

        protected EventDependendController(ILogger<T> logger)
        {
            this.logger = logger;
        }

        [HttpPost(EventRoutes.Notify)]
        public IActionResult NotifyEvent([FromBody] ApplicationEvent applicationEvent)
        {
            HandleNotifyEventRequest(applicationEvent);
            return Ok();
        }

        protected abstract void HandleNotifyEventRequest(ApplicationEvent applicationEvent);
    }
}
