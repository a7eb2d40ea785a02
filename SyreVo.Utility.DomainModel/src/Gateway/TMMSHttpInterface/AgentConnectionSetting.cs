/*
 * XML connection settings of an agent, both optional: XMPP connection mode and anonymous mode.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentConnectionSetting
    {
        [XmlElement("xmpp_connection_mode")]
        public XMPPConnectionType? XMPPConnectionMode { get; set; }
        [XmlElement("anonymous_mode")]
        public OnOffType? AnonymousMode { get; set; }

        /// <summary>
        /// XmlSerializer uses these ShouldSerialize methods by name, so each element is written
        /// only when its nullable value is set.
        /// </summary>
        public bool ShouldSerializeXMPPConnectionMode()
        {
            return XMPPConnectionMode.HasValue;
        }

        public bool ShouldSerializeAnonymousMode()
        {
            return AnonymousMode.HasValue;
        }
    }
}
