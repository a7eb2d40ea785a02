/*
 * Sets up the device feature in two phases. InitializeInternal adds the device, worker,
 * registration and integration services to the container. ActivateInternal then registers the
 * service under a name, with three operation types and one application event type.
 * ShutdownInternal does nothing.
 */
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.DeviceRegistration;
using SyreVo.DataAccess.Data.TmmsIntegration;
using SyreVo.Service.Device.Services;
using SyreVo.Service.Gateway.Helpers;
using SyreVo.Worker.Device.Service;
using SyreVo.Worker.Device.Service.Abstract;
using SyreVo.Service.Device.Services.Abstract;

namespace SyreVo.Service.Device.Activation
{
    public class DeviceServiceActivator : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.Device;

        protected override void InitializeInternal(IServiceCollection services)
        {
            // As singletons, each interface resolves to one shared instance for the container's
            // lifetime.
            services.AddSingleton<IDeviceService, DeviceService>();
            services.AddSingleton<IDordalixClientAdapter, DordalixClientAdapter>();
            services.AddSingleton<IDeviceWorkerService, DeviceWorkerService>();
            services.AddSingleton<ITmmsIntegrationDataAccess, TmmsIntegrationDataAccess>();
            services.AddSingleton<IDeviceRegistrationDataAccess, DeviceRegistrationDataAccess>();
        }

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            // Passes a service name string, a ServiceName value, three OperationType values and
            // the GWPollingCompleted event type.
            RegisterService("device-service-gw", ServiceName.DeviceService,
                new[] { OperationType.UpdateDeviceCommunicationSettings, OperationType.HandleTonerLevelChangedEvent, OperationType.RefreshDeviceListData },
                new[] { ApplicationEventType.GWPollingCompleted });
        }

        protected override void ShutdownInternal()
        {
        }
    }
}
