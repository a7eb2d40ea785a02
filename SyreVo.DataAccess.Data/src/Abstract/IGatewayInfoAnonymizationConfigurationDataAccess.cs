using SyreVo.Utility.DomainModel.GatewayInfoAnonymization;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Interface for gateway information anonymization configuration data access 
    /// used for accessing the data of configuration.
    /// </summary>
    public interface IGatewayInfoAnonymizationConfigurationDataAccess
    {
        /// <summary>
        /// Gets the configuration.
        /// </summary>
        GatewayInfoAnonymizationConfiguration GetConfiguration();

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        void SaveConfiguration(GatewayInfoAnonymizationConfiguration configuration);
    }
}
