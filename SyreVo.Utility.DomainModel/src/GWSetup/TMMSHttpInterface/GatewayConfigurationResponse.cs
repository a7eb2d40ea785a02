/*
 * XML reply, rooted at response, returning a gateway's configuration: device URL, group, access
 * code, description, connection mode, agent and discovery settings, single-communication flag and
 * source agent id. These fields line up with the matching properties of RegistrationInfoModel.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Utility.DomainModel.GWSetup.TMMSHttpInterface
{
    [XmlRoot("response")]
    public class GatewayConfigurationResponse
    {
        [XmlElement("url")]
        public string Url { get; set; }

        [XmlElement("group_name")]
        public string GroupName { get; set; }

        [XmlElement("access_code")]
        public string AccessCode { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        [XmlElement("connection_mode")]
        public ConnectionType ConnectionMode { get; set; }

        [XmlElement("agent_setting")]
        public AgentSetting AgentSetting { get; set; }

        [XmlElement("single_communication")]
        public OnOffType SingleCommunication { get; set; }

        /// <summary>
        /// XmlElement on an array writes each entry as a repeated discovery_setting element
        /// directly under response, with no wrapping element.
        /// </summary>
        [XmlElement("discovery_setting")]
        public DiscoverySetting[] DiscoverySetting { get; set; }

        [XmlElement("source_agent_id")]
        public string SourceAgentId { get; set; }
    }
}
