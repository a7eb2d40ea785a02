/*
 * Calendar date as three separate XML integer elements; nothing checks that they form a real date.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Package.TMMSHttpInterface
{
    public class DateEntry
    {
        [XmlElement("year")]
        public int Year { get; set; }

        [XmlElement("month")]
        public int Month { get; set; }

        [XmlElement("day")]
        public int Day { get; set; }
    }
}
