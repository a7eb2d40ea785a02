/*
 * XML agent settings: optional discovery interval, auto upgrade setting and task execution switch.
 * AgentConfiguration, RegistrationInfoModel and GatewayConfigurationResponse all use this type.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentSetting
    {
        [XmlElement("discovery_interval")]
        public int? discoveryInterval { get; set; }

        [XmlElement("auto_upgrade_setting")]
        public AutoUpgradeSetting autoUpgradeSetting { get; set; }

        [XmlElement("task_execution")]
        public OnOffType? taskExecution { get; set; }

        /// <summary>
        /// The lower-case suffixes match the property names exactly, which XmlSerializer needs to
        /// pair them; a null interval or task execution drops that element.
        /// </summary>
        public bool ShouldSerializediscoveryInterval()
        {
            return discoveryInterval.HasValue;
        }

        public bool ShouldSerializetaskExecution()
        {
            return taskExecution.HasValue;
        }
    }
}
