/*
 * Registers the cleanup data access and the cleanup service as singletons under the cleanup
 * feature, then on activation asks the service to schedule its recurring job. ActivateInternal
 * resolves the service from the container, so it relies on the registrations made in
 * InitializeInternal.
 */
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.DataCleaner;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.FeatureSupport;
using SyreVo.Service.DataCleaner.Service;
using SyreVo.Service.DataCleaner.Service.Abstract;
using OBROVIK.Utility.Ioc;

using Microsoft.Extensions.DependencyInjection;

namespace SyreVo.Service.DataCleaner.Activation
{
    public class DataCleanerServiceActivator : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.CLEANUP_SERVICE;

        protected override void InitializeInternal(IServiceCollection services)
        {
            services.AddSingleton<IDataCleanerDataAccess, DataCleanerDataAccess>();
            services.AddSingleton<IDataCleanerService, DataCleanerService>();
        }

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            // Repeated activation does not add jobs, because ScheduleJob returns early when a
            // cleanup job is already recorded.
            dependencyContainer.Get<IDataCleanerService>().ScheduleJob();
        }

        protected override void ShutdownInternal()
        {
        }
    }
}
