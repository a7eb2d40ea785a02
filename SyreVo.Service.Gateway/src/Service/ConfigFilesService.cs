/*
 * Loads the default discovery configuration by reading and deserializing a JSON file on every
 * call, with no caching; the relative path resolves against the process's current directory.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using SyreVo.Utility.DomainModel.Discovery;
using SyreVo.Service.Gateway.Service.Abstract;

namespace SyreVo.Service.Gateway.Service
{
    internal class ConfigFilesService : IConfigFilesService
    {
        private const string _pathToConfigurationFile = @"conf/DiscoveryDefaultConfiguration.json";

        public List<DiscoveryDetails> GetDiscoveryDefaultConfig()
        {
            return JsonConvert.DeserializeObject<List<DiscoveryDetails>>(File.ReadAllText(_pathToConfigurationFile));
        }
    }
}
