using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceList
{
    /// <summary>
    /// Represents a snmpVersionSettings.
    /// </summary>
    [DataContract(Name = "snmpVersionSettings")]
    public class SnmpVersionSettings
    {
        /// <summary>
        /// $required property $read $write $mock Gets or sets set the property for using SNMP V1/V2
        /// </summary>
        [DataMember(Name = "useSnmpV12")]
        public bool UseSnmpV12 { get; set; }

        /// <summary>
        /// $required property $read $write $mock Gets or sets set the property for using SNMP V3
        /// </summary>
        [DataMember(Name = "useSnmpV3")]
        public bool UseSnmpV3 { get; set; }

    }
}
