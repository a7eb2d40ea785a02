/*
 * Registers the discovery service with the host. InitializeInternal adds the discovery manager and
 * the document-box data access to the service collection as singletons. ActivateInternal registers
 * the service under its identifier, together with the three application event types it handles.
 * Shutdown needs no cleanup.
 */
using Microsoft.Extensions.DependencyInjection;

using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.DocumentBox;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.DomainModel.Event;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;

using SyreVo.Manager.Discovery.Services;

namespace SyreVo.Manager.Discovery.Activation
{
	public class DiscoveryActivator : ServiceActivator
	{
		/// <summary>
		/// Reports Meter2Web as this service's feature.
		/// </summary>
		public override Feature ServiceFeature => Feature.Meter2Web;


		/// <summary>
		///     Initializes the required resources - DI, settings, etc..
		/// </summary>
		/// <param name="services"></param>
		protected override void InitializeInternal(IServiceCollection services)
		{
			// As singletons, every consumer in the container shares one manager instance.
			services.AddSingleton<IDiscoveryManager, DiscoveryManager>();
			services.AddSingleton<IDocumentBoxDataAccess, DocumentBoxDataAccess>();
		}


		/// <summary>
		///     Activates the required server resources.
		/// </summary>
		protected override void ActivateInternal(IDependencyInjection dependencyContainer)
		{
			var applicationEventTypes = new[]
			                            {
				                            ApplicationEventType.DiscoveryDeleted,
				                            ApplicationEventType.DevicesDiscovered,
				                            ApplicationEventType.PersistTaskFinished
			                            };

			// The service is given both a string identifier and a ServiceName value, along with
			// the event types listed above.
			RegisterService("gw-discovery-service", ServiceName.GW_DiscoveryService, applicationEventTypes);
		}


		/// <summary>
		///     Initiate service shutdown.
		/// </summary>
		protected override void ShutdownInternal() { }
	}
}
