/*
 * An average and page count pair, both unsigned and always written; negative text fails to parse.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class CoverageData
    {
        [XmlElement("average")]
        public uint Avergae { get; set; }

        [XmlElement("usage_page")]
        public uint UsagePage { get; set; }
    }
}
