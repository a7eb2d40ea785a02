/*
 * Three flags marking a new CCRX, login or SNMP v3 password, serialized under camel-case contract
 * names as the isNewPasswordSet member of DeviceConnectionParams.
 */
using System.Runtime.Serialization;

namespace OBROVIK.Utility.DomainModel.Device
{
    [DataContract(Name = "isNewPasswordSet")]
    public class NewPasswordSet
    {
        [DataMember(Name = "isNewCCRXPasswordSet")]
        public bool IsNewCCRXPasswordSet { get; set; }

        [DataMember(Name = "isNewLoginPasswordSet")]
        public bool IsNewLoginPasswordSet { get; set; }

        [DataMember(Name = "isMryOaykb0IfiovcscOic")]
        public bool IsNewSnmpv3PasswordSet { get; set; }
    }
}
