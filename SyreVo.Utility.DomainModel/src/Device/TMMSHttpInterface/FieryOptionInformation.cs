/*
 * Holds a name and an absolute name, read from the name and absolute_name child elements.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class FieryOptionInformation
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("absolute_name")]
        public string AbsoluteName { get; set; }  
    }
}
