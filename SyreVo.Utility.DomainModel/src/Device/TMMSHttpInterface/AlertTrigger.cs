/*
 * XML alert trigger made of one status_id plus any number of status_sub_code elements, which are
 * written repeated with no wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class AlertTrigger {
        [XmlElement("status_id")]
        public string StatusId {
            get;
            set;
        }

        [XmlElement("status_sub_code")]
        public List<string> StatusSubCode {
            get;
            set;
        }
    }
}
