/*
 * Builds a maintenance event for one level and posts it to the notification service. The service
 * looks up the notification service's endpoint in the service registry and appends the
 * events/report route. It wraps a JSON-serialized MaintenanceEventModel inside an ApplicationEvent
 * and sends it with PostHelper. MaintenanceJob calls it on each scheduled run.
 */
using OBROVIK.Service.Maintenance.Abstract;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.Communication.Routes;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.DomainModel.Maintenance;
using Newtonsoft.Json;

namespace OBROVIK.Service.Maintenance
{
    /// <summary>
    /// Sends maintenance events to the notification service
    /// </summary>
    public class MaintenanceService : IMaintenanceService
    {
        private IRegistryClient _serviceRegistry;
        private ILogger<IMaintenanceService> _logger;
        public MaintenanceService(ILogger<IMaintenanceService> logger, IRegistryClient serviceRegistry)
        {
            _logger = logger;
            _serviceRegistry = serviceRegistry;
        }

        public void SendMaintenanceEvent(MaintenanceLevel level)
        {
            // .Result blocks the calling thread until the registry lookup completes, so this
            // method stays synchronous.
            var notificationServiceEndpoint = _serviceRegistry.GetService(ServiceName.NotificationService).Result.ServiceEndpoint.ToString();
            var notificationServiceTaskRoute = RuleRoutes.TaskRouteHelper(baseUri: notificationServiceEndpoint, route: "events/report");
            var maintenanceEventModel = new MaintenanceEventModel()
            {
                EventType = ApplicationEventType.Maintenance,
                Level = level
            };
            // The event type is set twice: once on the outer ApplicationEvent and once inside the
            // JSON payload carried in EventArgs.Value.
            var applicationEvent = new ApplicationEvent()
            {
                EventType = ApplicationEventType.Maintenance,
                EventArgs = new ApplicationEventArgs
                {
                    Value = JsonConvert.SerializeObject(maintenanceEventModel)
                }
            };
            var response = PostHelper.PostRequest(notificationServiceTaskRoute, applicationEvent);
        }
    }
}
