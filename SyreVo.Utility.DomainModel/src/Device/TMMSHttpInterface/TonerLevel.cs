/*
 * Holds toner levels per colour. Black is a plain int and always written, while cyan, magenta and
 * yellow are optional.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class TonerLevel
    {
        [XmlElement("black")]
        public int black { get; set; }

        [XmlElement("cyan")]
        public int? cyan { get; set; }

        [XmlElement("magenta")]
        public int? magenta { get; set; }

        [XmlElement("yellow")]
        public int? yellow { get; set; }

        /// <summary>
        /// Each method omits its colour while it is null, so a level holding only black writes a
        /// single element.
        /// </summary>
        public bool ShouldSerializecyan()
        {
            return this.cyan.HasValue;
        }
        public bool ShouldSerializemagenta()
        {
            return this.magenta.HasValue;
        }
        public bool ShouldSerializeyellow()
        {
            return this.yellow.HasValue;
        }
    }
}
