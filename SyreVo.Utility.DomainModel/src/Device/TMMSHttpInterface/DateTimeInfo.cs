/*
 * Broken-down date and time carried as XML, with one int element per field. Every field is a
 * non-nullable int, so each element is always written and an unset field appears as 0; no range
 * checks are made here.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class DateTimeInfo {
        [XmlElement("second")]
        public int Second {
            get;
            set;
        }

        [XmlElement("minute")]
        public int Minute {
            get;
            set;
        }

        [XmlElement("hour")]
        public int Hour {
            get;
            set;
        }

        [XmlElement("day")]
        public int Day {
            get;
            set;
        }

        [XmlElement("month")]
        public int Month {
            get;
            set;
        }

        [XmlElement("year")]
        public int Year {
            get;
            set;
        }

        [XmlElement("wday")]
        public int WDay {
            get;
            set;
        }

        [XmlElement("yday")]
        public int YDay {
            get;
            set;
        }

        /// <summary>
        /// Stored as an int rather than a bool, so it is written as a number.
        /// </summary>
        [XmlElement("is_dst")]
        public int Is_DST {
            get;
            set;
        }

        [XmlElement("time_zone")]
        public int TimeZone {
            get;
            set;
        }
    }
}
