/*
 * Wires the device registration feature into the host. InitializeInternal adds the registration
 * service, its data access and the worker service to the service collection as singletons.
 * ActivateInternal then registers the service under the "device-registration" name with its
 * service name and operation type. Shutdown has nothing to release.
 */
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Common.Inject;
using SyreVo.Service.DeviceRegistration.Services;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.DeviceRegistration;
using SyreVo.Worker.DeviceRegistration.Services;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.FeatureSupport;

namespace SyreVo.Service.DeviceRegistration.Activation
{
	public class DeviceRegistrationServiceActivator : ServiceActivator
	{
		#region Public Properties

		public override Feature ServiceFeature => Feature.DeviceRegistration;

		#endregion

		#region Protected Methods

		protected override void InitializeInternal(IServiceCollection services)
		{
			// Singletons give one shared instance of each for the whole process, so these
			// implementations must tolerate concurrent requests.
			services.AddSingleton<IDeviceRegistrationService, DeviceRegistrationService>();
			services.AddSingleton<IDeviceRegistrationDataAccess, DeviceRegistrationDataAccess>();
			services.AddSingleton<IDeviceRegistrationWorkerService, DeviceRegistrationWorkerService>();
		}

		protected override void ActivateInternal(IDependencyInjection dependencyContainer)
		{
			base.RegisterService("device-registration", ServiceName.DeviceRegistration, OperationType.DeviceRegistration);
		}

		protected override void ShutdownInternal()
		{
			return;
		}

		#endregion
	}
}
