using Microsoft.Extensions.Options;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.GatewayInfoAnonymization;

namespace SyreVo.DataAccess.Data.GatewayInfoAnonymization
{
    /// <summary>
    /// Gateway Info Anonymization configuration data access.
    /// </summary>
    /// <seealso cref="SyreVo.DataAccess.Data.Abstract.IGatewayInfoAnonymizationConfigurationDataAccess" />
    public class GatewayInfoAnonymizationConfigurationDataAccess : IGatewayInfoAnonymizationConfigurationDataAccess
    {
        /// <summary>
        /// System configuration data access instance.
        /// </summary>
        private readonly ISystemConfigurationDataAccess dataAccess;

        /// <summary>
        /// Gets value specifiying whether the application should work in the secure mode.
        /// </summary>
        public bool IsSecureMode => IoC.Instance().Get<IOptions<AppSettings>>().Value.IsSecureMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="GatewayInfoAnonymizationConfigurationDataAccess"/> class.
        /// </summary>
        /// <param name="dataAccess">System configuration data acress instance.</param>
        public GatewayInfoAnonymizationConfigurationDataAccess(ISystemConfigurationDataAccess dataAccess)
        {
            this.dataAccess = dataAccess;
        }

        /// <summary>
        /// Gets the Gateway Info Anonymization configuration.
        /// </summary>
        /// <returns>Gateway Info Anonymization configuration.</returns>
        public GatewayInfoAnonymizationConfiguration GetConfiguration()
        {
            var result = dataAccess.GetValue<GatewayInfoAnonymizationConfiguration>(Constants.ConfigurationKey);
            if (result == null || (!result.IsEnabled.HasValue && IsSecureMode))
            {
                result = Constants.DefaultConfiguration;
                SaveConfiguration(result);
            }

            return result;
        }

        /// <summary>
        /// Saves the Gateway Info Anonymization configuration.
        /// </summary>
        /// <param name="configuration">Gateway Info Anonymization configuration.</param>
        public void SaveConfiguration(GatewayInfoAnonymizationConfiguration configuration)
        {
            dataAccess.SetValue(Constants.ConfigurationKey, configuration);
        }

        private static class Constants
        {
            public const string ConfigurationKey = "gateway-info-anonymization";
            public static readonly GatewayInfoAnonymizationConfiguration DefaultConfiguration = new GatewayInfoAnonymizationConfiguration
            {
                IsEnabled = false,
            };
        }
    }
}
