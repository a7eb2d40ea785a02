/*
 * XML description of an agent's capabilities: supported commands, a command limit, relay server
 * flag, log types, features and discovery scopes. Each list is written as repeated elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentCapability
    {
        [XmlElement("supported_command")]
        public List<CommandInfo> SupportedCommand { get; set; }
        [XmlElement("max_commands")]
        public int MaxCommands { get; set; }
        [XmlElement("relay_server")]
        public OnOffType? RelayServer { get; set; }
        [XmlElement("supported_log_type")]
        public List<ReportType> SupportedLogType { get; set; }
        [XmlElement("supported_feature")]
        public List<UpdatedFeatureType> SupportedFeature { get; set; }
        [XmlElement("supported_discovery_scope")]
        public List<DiscoveryScope> SupportedDiscoveryScope { get; set; }

        /// <summary>
        /// XmlSerializer finds this method by name and omits relay_server while RelayServer is
        /// null.
        /// </summary>
        public bool ShouldSerializeRelayServer()
        {
            return RelayServer.HasValue;
        }
    }
}
