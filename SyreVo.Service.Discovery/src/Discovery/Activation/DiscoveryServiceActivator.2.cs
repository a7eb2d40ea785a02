/*
 * Plugs the discovery feature into the ServiceActivator hooks: initialization adds device data
 * access to the service collection, and activation registers the service under a fixed identifier
 * for one operation type.
 */
using Microsoft.Extensions.DependencyInjection;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.Device;
using OBROVIK.Utility.Common.ConfigurationExtensions;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;

namespace SyreVo.Service.Discovery.Activation
{
    public class DiscoveryServiceActivator : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.Discovery;

        protected override void InitializeInternal(IServiceCollection services)
        {
            // Singleton lifetime means every resolution from this container shares one
            // DeviceDataAccess instance.
            services.AddSingleton<IDeviceDataAccess, DeviceDataAccess>();
        }

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            // Only List is passed, so no other operation type is registered for this service here.
            RegisterService(
                "gw-device-discovery-service",
                ServiceName.Discovery,
                new[] { OperationType.List });
        }

        protected override void ShutdownInternal()
        {
        }
    }
}
