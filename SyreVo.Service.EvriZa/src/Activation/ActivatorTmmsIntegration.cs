/*
 * Registers the TMMS integration services for the SyreVo_EvriZa feature and then announces them.
 * InitializeInternal adds the integration factory, data access, task manager client and API
 * service as singletons, then hands the same collection to the worker's activation so its
 * registrations join them. ActivateInternal registers "tmms-integration" under the license manager
 * service name with the four operation types it handles, and shutdown does nothing.
 */
using SyreVo.Service.EvriZa.Abstract;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Common.Inject;
using Microsoft.Extensions.DependencyInjection;
using SyreVo.Service.EvriZa.Services;
using SyreVo.Worker.EvriZa.Services.Abstract;
using SyreVo.Worker.EvriZa.Services;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.TmmsIntegration;
using OBROVIK.Utility.Communication.Clients.Abstract;
using OBROVIK.Utility.Communication.Clients;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.Ioc;

namespace SyreVo.Service.EvriZa.Activation
{
    public class ActivatorTmmsIntegration : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.SyreVo_EvriZa;

        protected override void InitializeInternal(IServiceCollection services)
        {
            services.AddSingleton<ITmmsIntegrationServiceFactory, TmmsIntegrationServiceFactory>();


            services.AddSingleton<ITmmsIntegrationDataAccess, TmmsIntegrationDataAccess>();

            services.AddSingleton<ITaskManagerClient, TaskManagerClient>();


            services.AddSingleton<ITmmsIntegrationApiService, TmmsIntegrationApiService>();

            // This runs after this service's own singletons are added, so the worker's
            // registrations go into the same collection.
            SyreVo.Worker.EvriZa.Services.ActivationTmmsIntegration.InitializeInternal(services);
        }

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            RegisterService("tmms-integration", ServiceName.LicenseManager, OperationType.PostAlerts, OperationType.PostCounters, OperationType.PostConsumables, OperationType.TMMS_DEVICE_SETTINGS_UPDATE);
        }

        protected override void ShutdownInternal()
        {
        }
    }
}
