/*
 * Sets up the discovery listener feature: device data access is registered as one shared instance
 * while services are configured, and on activation the service is registered under the same route
 * name the HTTP controller uses, for discovery operations and task-finished events.
 */
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.Device;

namespace SyreVo.Service.Discovery.Activation
{
    public class DiscoveryServiceActivator : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.DiscoveryListener;

        protected override void InitializeInternal(IServiceCollection services)
        {
            services.AddSingleton<IDeviceDataAccess, DeviceDataAccess>();
        }

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            // Subscribing to TaskFinished is what delivers completed tasks to the discovery event
            // controller.
            RegisterService("gw-device-discovery-service", ServiceName.SyreVoDiscoveryServiceName,
                new[] { OperationType.Discovery }, new[] { ApplicationEventType.TaskFinished });
        }

        protected override void ShutdownInternal()
        {
        }
    }
}
