/*
 * Activates the polling service. It registers the service under "polling-service" with one
 * operation per polling category and a subscription to TaskFinished events. It then schedules the
 * polling jobs only when the clustered scheduler holds no PollingJob yet, so existing schedules
 * are kept across activations instead of being reset.
 */
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Service.Polling.Jobs;
using OBROVIK.Service.Polling.Services;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment.Abstract;

namespace OBROVIK.Service.Polling.Activation
{
    public class PollingServiceActivator : ServiceActivator
    {
        public override Feature ServiceFeature => Feature.Device;

        protected override void InitializeInternal(IServiceCollection services)
        {
        }

        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            RegisterService("polling-service", ServiceName.Polling, PollingService.Operations.Values.ToArray(), new[] { ApplicationEventType.TaskFinished });
            // .Result blocks activation until the scheduler's query completes.
            if (!dependencyContainer.Get<IClusteredScheduler>().GetClusteredJobs<PollingJob>().Result.Any())
            {
                dependencyContainer.Get<PollingService>().ScheduleJobs();
            }
        }

        protected override void ShutdownInternal()
        {
        }
    }
}
