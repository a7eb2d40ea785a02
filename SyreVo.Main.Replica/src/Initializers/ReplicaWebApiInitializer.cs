/*
 * Sets up the replica's web API. MVC gets a device-settings model binder provider and two
 * singleton factories for device controllers and operation extensions. After the base settings are
 * applied, the UI process URL and the HTTP and HTTPS ports from the URL configuration are written
 * into the app settings.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.DeviceSettings.Binders;
using OBROVIK.Worker.Base.Abstract;
using KDM.AccessDevice.DeviceController;
using SyreVo.AccessDevice.Competitor;
using SyreVo.Main.LauncherCommon.Initializers;
using SyreVo.Main.LauncherCommon.Models;
using SyreVo.Worker.Main;

namespace SyreVo.Main.Replica.Initializers
{
    internal sealed class ReplicaWebApiInitializer : WebApiInitializer
    {
        #region Protected methods overrides

        protected override IMvcBuilder ConfigureMvcBuilder(IServiceCollection services)
        {
            var mvcBuilder = services.AddMvc(config =>
            {
                // Inserting at index 0 puts this provider ahead of the default ones, so MVC asks
                // it first and uses the first binder a provider returns.
                config.ModelBinderProviders.Insert(0, 
                    new DeviceSettingsConfigurationInfoProvider());
            });

            services.AddSingleton<IDeviceControllerFactory, DeviceControllerFactory>();
            services.AddSingleton<IOperationExtensionFactory, OperationExtensionFactory>();

            return mvcBuilder;
        }

        protected override void ConfigureAppSettings(Bootstrapper bootstrapper, DatabaseInitializer dbInitializer, ServiceUrlConfiguration urlConfiguration, AppSettings appSettings)
        {
            // The base call runs first, so the three assignments below replace any values it set
            // for these fields.
            base.ConfigureAppSettings(bootstrapper, dbInitializer, urlConfiguration, appSettings);

            // UI URL process address and port from the configuration file...
            appSettings.UIProcessUrl = urlConfiguration.GetIpUrlAddress();
            // Both ports are stored as strings.
            appSettings.HttpPort = urlConfiguration.HttpPort.ToString();
            appSettings.HttpsPort = urlConfiguration.HttpsPort.ToString();
        }

        #endregion
    }
}
