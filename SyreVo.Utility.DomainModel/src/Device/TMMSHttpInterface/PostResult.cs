/*
 * Reads the code from a code attribute and the status from the result element's own text, not from
 * child elements.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class PostResult
    {
        [XmlAttribute("code")]
        public ResultCodeType Code { get; set; }

        [XmlText]
        public string Status { get; set; }
    }
}
