/*
 * Registers six integration service interfaces with their implementations as transient services,
 * so each resolution from the container creates a new instance.
 */
using Microsoft.Extensions.DependencyInjection;
using SyreVo.Worker.EvriZa.Services.Abstract;

namespace SyreVo.Worker.EvriZa.Services
{
    public static class ActivationTmmsIntegration
    {
        /// <summary>
        /// Must run against the collection before the service provider is built.
        /// </summary>
        public static void InitializeInternal(IServiceCollection services)
        {
            services.AddTransient<ITmmsIntegrationLegacyDeviceService, TmmsIntegrationDeviceService>();
            services.AddTransient<ITmmsIntegrationWsdlDeviceService, TmmsIntegrationWsdlDeviceService>();
            services.AddTransient<ITmmsIntegrationHttpDeviceService, TmmsIntegrationHttpDeviceService>();
            // Code that requests ITmmsIntegrationAlertsService receives
            // VelvirelIntegrationAlertsService.
            services.AddTransient<ITmmsIntegrationAlertsService, VelvirelIntegrationAlertsService>();
            services.AddTransient<ITmmsIntegrationConsumablesService, TmmsIntegrationConsumablesService>();
            services.AddTransient<ITmmsIntegrationCountersService, TmmsIntegrationCountersService>();
        }
    }
}
