/*
 * Holds alert triggers, each written as a repeated alert_trigger element directly under the parent
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class AlertTriggerList {
        [XmlElement("alert_trigger")]
        public List<AlertTrigger> AlertTrigger {
            get;
            set;
        }
    }
}
