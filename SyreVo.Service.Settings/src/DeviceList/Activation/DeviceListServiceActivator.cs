using Microsoft.Extensions.DependencyInjection;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.System;
using OBROVIK.Utility.Common.Inject;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.Settings;
using SyreVo.Service.Settings.Services;
using SyreVo.Service.Settings.Services.Abstract;

namespace SyreVo.Service.Settings.Activation
{
    /// <summary>
    /// Activator for settings service
    /// </summary>
    public class DeviceListServiceActivator : ServiceActivator
    {
        /// <summary>
        /// feature defines behavior based on obrovik feature complect during service activation
        /// </summary>
        public override Feature ServiceFeature => Feature.UtilityProviders;

        /// <summary>
        /// activation service: register dependency service, repository
        /// </summary>
        /// <param name="services">dependency container</param>
        protected override void InitializeInternal(IServiceCollection services)
        {
            services.AddSingleton<ISettingsService, SettingsService>();

            services.AddSingleton<ISettingsDataAccess, SettingsDataAccess>();
            services.AddSingleton<ISystemConfigurationDataAccess, SystemConfigurationDataAccess>();
        }

        /// <summary>
        /// service activation unit: service registration, dispose object akquisition,
        ///  startup initialization
        /// called by obrovik kernel after finish initialization of service
        /// </summary>
        /// <param name="dependencyContainer">dependency container</param>
        protected override void ActivateInternal(IDependencyInjection dependencyContainer)
        {
            var versions = new OperationType[0];

            RegisterService("settings", ServiceName.SyreVoSettingsService, versions);
        }

        /// <summary>
        /// service deactivation
        /// </summary>
        protected override void ShutdownInternal()
        {
        }
    }
}
