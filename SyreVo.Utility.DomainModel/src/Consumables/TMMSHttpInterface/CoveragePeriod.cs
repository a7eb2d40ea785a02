/*
 * Start and end of a coverage period as long values, both always written, as 0 when unset.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class CoveragePeriod
    {
        [XmlElement("start_date")]
        public long StartDate { get; set; }

        [XmlElement("end_date")]
        public long EndDate { get; set; }
    }
}
