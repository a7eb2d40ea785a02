/*
 * One configuration update in XML, pairing an update list entry with an agent entry;
 * AgentConfigUpdateRequest holds a list of these.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentConfigUpdate
    {
        [XmlElement("update_list")]
        public UpdateListEntry UpdateList { get; set; }
        [XmlElement("agent")]
        public AgentConfigUpdateEntry Agent { get; set; }
    }
}
