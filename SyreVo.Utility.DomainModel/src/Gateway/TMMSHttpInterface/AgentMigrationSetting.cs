/*
 * XML migration setting carrying the source agent id as source_agent_id.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentMigrationSetting
    {
        [XmlElement("source_agent_id")]
        public string SourceAgentId { get; set; }
    }
}
