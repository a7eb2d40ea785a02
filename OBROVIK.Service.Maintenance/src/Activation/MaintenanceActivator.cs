/*
 * Registers the maintenance scheduler and service as singletons in the service collection. On
 * activation, it resolves the scheduler from the container and has it create any maintenance jobs
 * that are not yet recorded. The scheduler it resolves is the registration added in
 * InitializeInternal.
 */
using OBROVIK.Service.Maintenance.Abstract;
using OBROVIK.Service.Maintenance.Scheduler;
using OBROVIK.Service.Maintenance.Scheduler.Abstract;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using Microsoft.Extensions.DependencyInjection;

namespace OBROVIK.Service.Maintenance.Activation
{
    public class MaintenanceActivator : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.Maintenance;

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            var maintenanceScheduler = dependencyContainer.Get<IMaintenanceScheduler>();
            maintenanceScheduler.InitializeMaintenanceJobs();
        }

        protected override void InitializeInternal(IServiceCollection services)
        {
            services.AddSingleton<IMaintenanceScheduler, MaintenanceScheduler>();
            services.AddSingleton<IMaintenanceService, MaintenanceService>();
        }

        /// <summary>
        /// No work is done at shutdown.
        /// </summary>
        protected override void ShutdownInternal() { }
    }
}
