/*
 * Names one emulation with its number. The number is a plain int, so it is always written, as 0
 * when unset.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class EmulationInformation
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("emulation_number")]
        public int EmulationNumber { get; set; }

        public EmulationInformation()
		{
		}
    }
}
