/*
 * Coverage figures for one job category, split into three black entries plus cyan, magenta and
 * yellow, each a CoverageData pair. A null entry is left out of the XML.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class CoverageColor
    {
        [XmlElement("black_total")]
        public CoverageData BlackTotal { get; set; }

        [XmlElement("black_color")]
        public CoverageData BlackColor { get; set; }

        [XmlElement("black_monochrome")]
        public CoverageData BlackMonochrome { get; set; }

        [XmlElement("cyan")]
        public CoverageData Cyan { get; set; }

        [XmlElement("magenta")]
        public CoverageData Magenta { get; set; }

        [XmlElement("yellow")]
        public CoverageData Yellow { get; set; }
    }
}
