/*
 * Maps a response root element to its single agent child, which is deserialized into AgentDetails.
 */
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    [XmlRoot("response")]
    public class GetAgentResponse
    {
        [XmlElement("agent")]
        public AgentDetails AgentDetails { get; set; }
    }
}
