/*
 * Receives application events for the polling service. It hands TaskFinished events, deserialized
 * from their JSON payload, to the service and ignores every other event type.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OBROVIK.Service.Polling.Services;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.EventBase.Controllers;

namespace OBROVIK.Service.Polling.Controllers
{
    [Route("polling-service")]
    [UnhandledExceptionFilter(typeof(PollingEventController))]
    public class PollingEventController : EventDependendController<PollingEventController>
    {
        private readonly PollingService _service;

        public PollingEventController(ILogger<PollingEventController> logger, PollingService service) : base(logger)
        {
            _service = service;
        }

        protected override void HandleNotifyEventRequest(ApplicationEvent applicationEvent)
        {
            if (applicationEvent.EventType == ApplicationEventType.TaskFinished)
            {
                // Wait() blocks until the GWPollingCompleted report has been posted. An exception
                // inside reaches this caller wrapped in an AggregateException.
                _service.HandleTaskFinished(JsonConvert.DeserializeObject<PersisTaskFinishedEventModel>(applicationEvent.EventArgs.Value)).Wait();
            }
        }
    }
}
