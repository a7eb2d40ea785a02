/*
 * XML request rooted at request; its agent_config_update elements repeat once per list entry, with
 * no wrapping element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class AgentConfigUpdateRequest
    {
        [XmlElement("agent_config_update")]
        public List<AgentConfigUpdate> AgentConfigUpdate { get; set; }
    }
}
