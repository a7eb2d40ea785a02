using SyreVo.Utility.DomainModel.GatewayInfoAnonymization;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IGatewayInfoAnonymizationService
    {
        /// <summary>
        /// Gets the configuration data.
        /// </summary>
        /// <returns>GatewayInfoAnonymizationConfiguration</returns>
        GatewayInfoAnonymizationConfiguration GetCurrentConfiguration();

        /// <summary>
        /// Applies the configuration.
        /// </summary>
        /// <param name="newConfig">The new configuration.</param>
        void ApplyConfiguration(GatewayInfoAnonymizationConfiguration newConfig);
    }
}
