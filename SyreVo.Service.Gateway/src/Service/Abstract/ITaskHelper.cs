using OBROVIK.Utility.DomainModel.Discovery.Enums;
using SyreVo.Utility.DomainModel.Discovery;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    /// <summary>
    /// This interface support to manage Hlper Methods .
    /// </summary>
    public interface ITaskHelper
    {
        Task<int> StartDiscoveryTask(IReadOnlyCollection<DiscoveryDetails> discoveryGroups, DiscoveryType deviceListSync);
    }
}
