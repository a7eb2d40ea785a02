/*
 * XML body, rooted at request, that sends a single pin_code element in a gateway configuration
 * call.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.GWSetup.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class GatewayConfigurationRequest
    {
        [XmlElement("pin_code")]
        public string PinCode { get; set; }
    }
}
