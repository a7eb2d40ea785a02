/*
 * XML error body rooted at error, with a code element and a message element, both kept as strings.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [XmlRoot("error")]
    public class ErrorResponse
    {
        [XmlElement("code")]
        public string Code { get; set; }

        [XmlElement("message")]
        public string Message { get; set; }
    }
}
