/*
 * Bounds an address range with start_ip and end_ip strings, which are stored as given without
 * parsing.
 */
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class IPRange
    {
        [XmlElement("start_ip")]
        public string StartIP { get; set; }
        [XmlElement("end_ip")]
        public string EndIP { get; set; }
    }
}
