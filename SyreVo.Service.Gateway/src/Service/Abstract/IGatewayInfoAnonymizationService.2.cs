/*
 * Contract to read the current gateway info anonymization configuration and to apply a new one.
 */
using SyreVo.Utility.DomainModel.GatewayInfoAnonymization;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IGatewayInfoAnonymizationService
    {
        GatewayInfoAnonymizationConfiguration GetCurrentConfiguration();
        void ApplyConfiguration(GatewayInfoAnonymizationConfiguration configuration);
    }
}
