/*
 * Selects which error events to report, each as an optional on/off flag.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class EventErrorItem
    {
        [XmlElement("change_mk")]
        public OnOffType? ChangeMK { get; set; }

        [XmlElement("change_toner")]
        public OnOffType? ChangeToner { get; set; }

        [XmlElement("unknown_toner")]
        public OnOffType? UnknownToner { get; set; }

        /// <summary>
        /// Each of the three methods lets XmlSerializer omit its flag while it is null, so only the
        /// flags that were set appear under selected_errors.
        /// </summary>
        public bool ShouldSerializeChangeMK()
        {
            return ChangeMK.HasValue;
        }
        public bool ShouldSerializeChangeToner()
        {
            return ChangeToner.HasValue;
        }
        public bool ShouldSerializeUnknownToner()
        {
            return UnknownToner.HasValue;
        }
    }
}
