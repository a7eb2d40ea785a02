/*
 * Wires the clustering feature into the host: ActivateInternal registers the service under the URI
 * name "clustering" with the Clustering service name, and InitializeInternal adds the clustering
 * service, its data access and its log retriever to the container, while ShutdownInternal does
 * nothing.
 */
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Clustering;
using OBROVIK.Service.Clustering.Services;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Utility.Ioc;
using System.Threading.Tasks;

namespace OBROVIK.Service.Clustering.Activation
{
    /// <summary>
    /// Activates this service
    /// </summary>
    internal class ClusteringActivator : ServiceActivator
    {
        /// <summary>
        /// Activation identifier of the feature.
        /// </summary>
        public override Feature ServiceFeature => Feature.Clustering;

        /// <summary>
        /// Activates this service and its dependencies
        /// </summary>
        /// <param name="dependencyContainer">Dependency activation container</param>
        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            this.RegisterService("clustering", Utility.DomainModel.Service.ServiceName.Clustering);
        }

        protected override void InitializeInternal(IServiceCollection services)
        {
            // All three are singletons, so one ClusteringService, with one data access and one log
            // retriever, serves every request and must keep no per-request state in its fields.
            services.AddSingleton<IClusteringService, ClusteringService>();
            services.AddSingleton<IClusteringDataAccess, ClusteringDataAccess>();
            services.AddSingleton<ILogRetriever, LogRetriever>();
        }

        protected override void ShutdownInternal()
        {

        }

        private static Task _checkAliveClock;
    }
}
