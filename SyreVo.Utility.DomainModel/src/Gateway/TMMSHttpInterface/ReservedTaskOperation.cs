/*
 * Carries the settings for a reserved operation, with one property per operation kind. Null
 * properties write no element, so the XML holds only the blocks a caller assigned. The class
 * itself does not tie them to ReservedOperationType.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskOperation
    {
        [XmlElement("fw_upgrade_ta")]
        public ReservedTaskFwUpgradeTa FwUpgradeTa { get; set; }
        [XmlElement("fw_upgrade")]
        public ReservedTaskFwUpgrade FwUpgrade { get; set; }
        [XmlElement("device_setting")]
        public ReservedTaskDeviceSetting DeviceSetting { get; set; }
        [XmlElement("restart")]
        public ReservedTaskRestart Restart { get; set; }
        [XmlElement("send_file")]
        public ReservedTaskSendFile SendFile { get; set; }
    }
}
