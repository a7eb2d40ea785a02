/*
 * Ties the device-list feature into the host: its container setup adds the service and its data
 * access as singletons, and its activation step registers the service under the name "device-list"
 * with an empty operation list, while shutdown does nothing.
 */
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Common.Inject;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.DeviceList;
using SyreVo.Service.DeviceList.Services;
using SyreVo.Service.DeviceList.Services.Abstract;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.DomainModel.Service;

namespace SyreVo.Service.DeviceList.Activation
{
    public class DeviceListServiceActivator : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.DeviceListService;

        protected override void InitializeInternal(IServiceCollection services)
        {
            services.AddSingleton<IDeviceListService, DeviceListService>();
            services.AddSingleton<IDeviceListDataAccess, DeviceListDataAccess>();
        }

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            // The array is empty, so the registration lists no operation types for this service.
            OperationType[] operations = { };
            this.RegisterService("device-list", ServiceName.DeviceListService, operations);
        }

        protected override void ShutdownInternal()
        {
        }
    }
}
