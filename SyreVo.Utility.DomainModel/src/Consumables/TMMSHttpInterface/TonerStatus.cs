/*
 * Status of a toner that mixes both XmlSerializer opt-out patterns. Level, waste status and
 * existence are written only when their Specified flag is true, and the current index only when it
 * is non-null.
 */
using System.Xml.Serialization;

using SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Consumables.TMMSHttpInterface
{
    public class TonerStatus
    {
        [XmlElement("level")]
        public int Level { get; set; }

        /// <summary>
        /// Level = 0 with LevelSpecified true writes &lt;level&gt;0&lt;/level&gt;; with the flag
        /// false, nothing is written. Reading a level element sets the flag true.
        /// </summary>
        [XmlIgnore]
        public bool LevelSpecified { get; set; }

        [XmlElement("waste_toner_status")]
        public WasteTonerStatusType WasteTonerStatus { get; set; }

        [XmlIgnore]
        public bool WasteTonerStatusSpecified { get; set; }

        [XmlElement("exist")]
        public TonerExistType Exist { get; set; }

        [XmlIgnore]
        public bool ExistSpecified { get; set; }

        [XmlElement("current_toner_index")]
        public int? CurentTonerIndex { get; set; }

        public bool ShouldSerializeCurentTonerIndex()
        {
            return CurentTonerIndex.HasValue;
        }
    }
}
