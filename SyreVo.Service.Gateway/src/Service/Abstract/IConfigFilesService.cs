/*
 * Contract returning the default discovery configuration as a list of discovery details.
 */
using SyreVo.Utility.DomainModel.Discovery;
using System.Collections.Generic;

namespace SyreVo.Service.Gateway.Service.Abstract
{
    public interface IConfigFilesService
    {        
        List<DiscoveryDetails> GetDiscoveryDefaultConfig();
    }
}
