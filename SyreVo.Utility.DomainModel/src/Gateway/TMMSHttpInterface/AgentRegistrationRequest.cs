/*
 * Maps an XML document with a "request" root onto this type, with its "agent" child element
 * becoming AgentDetails.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class AgentRegistrationRequest
    {
        /// <summary>
        /// When the XML has no "agent" element, XmlSerializer leaves this property null.
        /// </summary>
        [XmlElement("agent")]
        public AgentDetails AgentDetails { get; set; }
    }
}
