/*
 * Reads and saves the gateway info anonymization configuration through its data access object; a
 * save happens only when the enabled flag changes.
 */
using Microsoft.Extensions.Logging;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.GatewayInfoAnonymization;

namespace SyreVo.Service.Gateway.Service
{
    internal class GatewayInfoAnonymizationService : IGatewayInfoAnonymizationService
    {
        private readonly IGatewayInfoAnonymizationConfigurationDataAccess dataAccess;
        private readonly ILogger<GatewayInfoAnonymizationService> logger;

        public GatewayInfoAnonymizationService(IGatewayInfoAnonymizationConfigurationDataAccess dataAccess, ILogger<GatewayInfoAnonymizationService> logger)
        {
            this.dataAccess = dataAccess;
            this.logger = logger;
        }

        public GatewayInfoAnonymizationConfiguration GetCurrentConfiguration()
        {
            return dataAccess.GetConfiguration();
        }

        public void ApplyConfiguration(GatewayInfoAnonymizationConfiguration newConfig)
        {
            // Each call loads the current configuration first and compares only IsEnabled. If both
            // values are true, or both false, nothing is saved, even when other fields of
            // newConfig differ.
            if (GetCurrentConfiguration().IsEnabled != newConfig.IsEnabled)
            {
                dataAccess.SaveConfiguration(newConfig);
            }
        }
    }
}
