/*
 * Coverage broken down by source: total, copy, printer and fax, each a CoverageColor set. A null
 * source is omitted from the XML.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class CoverageType
    {
        [XmlElement("total")]
        public CoverageColor Total { get; set; }

        [XmlElement("copy")]
        public CoverageColor Copy { get; set; }

        [XmlElement("printer")]
        public CoverageColor Printer { get; set; }

        [XmlElement("fax")]
        public CoverageColor Fax { get; set; }
    }
}
