/*
 * Toner levels sent with an alert. Black is always written, while cyan, magenta and yellow use the
 * XmlSerializer Specified pattern.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    public class TonerLevel
    {
        [XmlElement("black")]
        public int Black { get; set; }

        [XmlElement("cyan")]
        public int? Cyan { get; set; }

        [XmlElement("magenta")]
        public int? Magenta { get; set; }

        [XmlElement("yellow")]
        public int? Yellow { get; set; }

        /// <summary>
        /// The flag, not the nullable value, decides output: Cyan = 40 with CyanSpecified false
        /// writes no cyan element. Reading a cyan element sets the flag true.
        /// </summary>
        [XmlIgnore]
        public bool CyanSpecified { get; set; }

        [XmlIgnore]
        public bool MagentaSpecified { get; set; }

        [XmlIgnore]
        public bool YellowSpecified { get; set; }
    }
}
