/*
 * Contract for gathering agent network, product, version, capability and unique information
 * asynchronously, and for building agent configurations from setup review data or auto-upgrade
 * settings.
 */
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.GWSetup;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IAgentInformationManager
    {
        Task<NetworkInterfaceInformation> GetNetworkInformation();

        Task<AgentProductInformation> GetAgentProductionInformation();

        Task<IEnumerable<AgentVersionInfo>> GetAgentVersionInfo();

        Task<AgentCapability> GetAgentCapability();

        /// <summary>
        /// Takes network information as an input, such as the result of GetNetworkInformation.
        /// </summary>
        Task<AgentUniqueInformation> GetAgentUniqueInformation(string description, NetworkInterfaceInformation netInfo);

        /// <summary>
        /// Synchronous, unlike every other member here.
        /// </summary>
        AgentConfiguration ConstructPreConfiguredAgentConfiguration(ReviewModel gwSetup);
        Task<AgentConfiguration> ConstructAutoUpdateSettingConfiguration(int discoveryInterval, AutoUpgradeSetting autoUpgradeSetting);
    }
}
