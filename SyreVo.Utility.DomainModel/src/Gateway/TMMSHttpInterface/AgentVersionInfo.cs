/*
 * Pairs a version string with its AgentVersionInformationType. Both map to the type and version
 * child elements, and the enum is always written because it is not nullable.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentVersionInfo
    {
        [XmlElement("type")]
        public AgentVersionInformationType AgentVersionType { get; set; }
        [XmlElement("version")]
        public string Version { get; set; }
    }
}
