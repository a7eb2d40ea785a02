/*
 * Agent block of a registration request: agent id, properties and configuration;
 * AgentRegistrationRequest wraps it as its agent element.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentDetails
    {
        [XmlElement("agent_id")]
        public string AgentId { get; set; }
        [XmlElement("agent_properties")]
        public AgentProperties AgentProperties { get; set; }
        [XmlElement("agent_configuration")]
        public AgentConfiguration AgentConfiguration { get; set; }
    }
}
