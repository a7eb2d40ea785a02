/*
 * XML configuration of an agent: XMPP settings, discovery settings, log submission, customization,
 * group information and agent settings. The two lists are written as repeated discovery_setting
 * and log_submission elements inside the configuration element. Both AgentDetails and
 * AgentConfigUpdateEntry nest this type.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentConfiguration
    {
        [XmlElement("xmpp_setting")]
        public XMPPSettings XMPPSettings { get; set; }
        [XmlElement("discovery_setting")]
        public List<DiscoverySetting> DiscoverySetting { get; set; }
        [XmlElement("log_submission")]
        public List<LogSubmission> LogSubmission { get; set; }
        [XmlElement("customization_setting")]
        public CustomizationSetting CustomizationSetting { get; set; }
        [XmlElement("group_information")]
        public GroupInformation GroupInformation { get; set; }
        [XmlElement("agent_setting")]
        public AgentSetting AgentSetting { get; set; }
    }
}
