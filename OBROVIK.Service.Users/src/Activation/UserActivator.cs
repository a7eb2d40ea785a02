/*
 * Registers the users service and its data access as singletons when the UsersService feature is
 * activated. Shutdown has nothing to release.
 */
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Users;
using OBROVIK.Service.Users.Service;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.FeatureSupport;

namespace OBROVIK.Service.Users.Activation
{
	public sealed class UserActivator : ServiceActivator
	{
		public override Feature ServiceFeature
		{
			get
			{
				return Feature.UsersService;
			}
		}

		protected override void InitializeInternal(IServiceCollection services)
		{
			// Each AddSingleton gives one shared instance per container. Registration order
			// between these two types does not affect resolution.
			services.AddSingleton<IUserService, UserService>();
			services.AddSingleton<IUsersDataAccess, UsersDataAccess>();
		}

		protected override void ShutdownInternal()
		{
		}
	}
}
