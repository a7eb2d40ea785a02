/*
 * XML properties of an agent: type, product, version, unique and network information,
 * capabilities, time zone, connection setting and migration setting. Only the version information
 * is a list, written as repeated version_information elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class AgentProperties
    {
        [XmlElement("agent_type")]
        public AgentType AgentType { get; set; }
        [XmlElement("product_information")]
        public AgentProductInformation AgentProductInformation { get; set; }
        [XmlElement("version_information")]
        public List<AgentVersionInfo> AgentVersionInformation { get; set; }
        [XmlElement("unique_information")]
        public AgentUniqueInformation AgentUniqueInformation { get; set; }
        [XmlElement("network_information")] 
        public NetworkInformation NetworkInformation { get; set; }
        [XmlElement("capabilities")]
        public AgentCapability AgentCapability { get; set; }
        /// <summary>
        /// TimeZone is a non-nullable int with no ShouldSerialize method, so time_zone is written
        /// even when unset, as 0.
        /// </summary>
        [XmlElement("time_zone")]
        public int TimeZone { get; set; }
        [XmlElement("connection_setting")]
        public AgentConnectionSetting AgentConnectionSetting { get; set; }
        [XmlElement("migration_setting")]
        public AgentMigrationSetting AgentMigrationSetting { get; set; }
    }
}
