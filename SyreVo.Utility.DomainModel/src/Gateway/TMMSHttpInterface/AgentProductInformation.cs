/*
 * XML product information of an agent: its product name and operating system version, both
 * strings.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentProductInformation
    {
        [XmlElement("product_name")]
        public string ProductName { get; set; }
        [XmlElement("os_version")]
        public string OSVersion { get; set; }
    }
}
