/*
 * Receives application event notifications for the device service under the "device-service-gw"
 * route, through the base event controller. It acts only on GWPollingCompleted events: their JSON
 * arguments become a typed model and go to the device service. It ignores every other event type.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using OBROVIK.Utility.EventBase.Controllers;
using SyreVo.Service.Device.Services.Abstract;

namespace SyreVo.Service.Device.Controllers
{
    [Route("device-service-gw")]
    [UnhandledExceptionFilter(typeof(DeviceEventDependentController))]
    public class DeviceEventDependentController : EventDependendController<DeviceEventDependentController>
    {
        private readonly IDeviceService _service;

        public DeviceEventDependentController(
            ILogger<DeviceEventDependentController> logger,
            IDeviceService service) : base(logger)
        {
            _service = service;
        }

        protected override void HandleNotifyEventRequest(ApplicationEvent applicationEvent)
        {
            // Any other event type returns without doing anything.
            if (applicationEvent.EventType == ApplicationEventType.GWPollingCompleted)
            {
                // EventArgs.Value holds the event arguments as a JSON string.
                var argsModel =
                    JsonHelpers
                        .CreateFromJsonString<GWPollingCompletedEventModel>(applicationEvent.EventArgs.Value);

                // Wait keeps the request open until the device service finishes, so its failures
                // surface from this handler.
                _service.HandleGWPollingCompletedEvent(argsModel).Wait();
            }
        }
    }
}
