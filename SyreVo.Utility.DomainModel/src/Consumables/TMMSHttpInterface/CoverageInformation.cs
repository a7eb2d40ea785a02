/*
 * Pairs coverage figures broken down by job type with the period they cover.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class CoverageInformation
    {
        [XmlElement("value")]
        public CoverageType Value { get; set; }

        [XmlElement("period")]
        public CoveragePeriod Period { get; set; }
    }
}
