using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IAgentInformationManager
    {
        /// <summary>
        /// Get agent's network information
        /// </summary>
        Task<NetworkInterfaceInformation> GetNetworkInformation();

        /// <summary>
        /// Get Agent product information
        /// </summary>
        Task<AgentProductInformation> GetAgentProductionInformation();

        /// <summary>
        /// Get Agent version information
        /// </summary>
        Task<System.Collections.Generic.IEnumerable<AgentVersionInfo>> GetAgentVersionInfo();

        /// <summary>
        /// Get agent's capability information
        /// </summary>
        Task<AgentCapability> GetAgentCapability();

        /// <summary>
        /// Get agent's unique information
        /// </summary>
        Task<AgentUniqueInformation> GetAgentUniqueInformation(string description, NetworkInterfaceInformation netInfo);

        /// <summary>
        /// Construct Pre Configured Agent Configuration object 
        /// for message to send to TMMS
        /// </summary>
        AgentConfiguration ConstructPreConfiguredAgentConfiguration(ReviewModel review);

        /// <summary>
        /// Construct AutoUpdate Setting Configuration 
        /// object for message to send to TMMS
        /// </summary>
        Task<AgentConfiguration> ConstructAutoUpdateSettingConfiguration(int discoveryInterval, AutoUpgradeSetting autoUpgradeSetting);
    }
}
