/*
 * Carries the settings for reaching a device: TCP port, SNMP v1/v2c or v3 options, login and
 * password values, flags for newly set passwords and firmware text. Members marked DataMember are
 * serialized by the data contract serializer under camel-case names. Clone copies the object, and
 * IsValidData checks the SNMP settings.
 */
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;

namespace OBROVIK.Utility.DomainModel.Device
{
    [DataContract(Name = "connectionParams")]
    public class DeviceConnectionParams
    {
        /// <summary>
        /// Has no DataMember attribute, so under the data contract it is left out of serialized
        /// output and reads false after deserialization.
        /// </summary>
        public bool IsLocalDeviceAgent { get; set; }

        [DataMember(Name = "tcpPort")]
        public int TcpPort { get; set; }

        [DataMember(Name = "snmpTimeout")]
        public int SnmpTimeout { get; set; }

        [DataMember(Name = "snmpRetries")]
        public int SnmpRetries { get; set; }

        [DataMember(Name = "isUseSSL")]
        public bool IsUseSSL { get; set; }

        [DataMember(Name = "authenticationType")]
        public AuthenticateModeValues AuthenticationType { get; set; }

        [DataMember(Name = "loginUserName")]
        public string LoginUserName { get; set; }

        [DataMember(Name = "loginPassword")]
        public string LoginPassword { get; set; }

        [DataMember(Name = "commandCenterPassword")]
        public string CommandCenterPassword { get; set; }

        [DataMember(Name = "isUseSnmpv1v2")]
        public bool IsUseSnmpv1v2 { get; set; }

        [DataMember(Name = "isUseSnmpv3")]
        public bool IsUseSnmpv3 { get; set; }

        [DataMember(Name = "readCommunity")]
        public string ReadCommunity { get; set; }

        [DataMember(Name = "writeCommunity")]
        public string WriteCommunity { get; set; }

        [DataMember(Name = "snmpV3UserName")]
        public string SnmpV3UserName { get; set; }

        [DataMember(Name = "snmpV3Password")]
        public string SnmpV3Password { get; set; }

        [DataMember(Name = "snmpV3ContextName")]
        public string SnmpV3ContextName { get; set; }

        [DataMember(Name = "snmpV3Authentycation")]
        public bool SnmpV3Authentycation { get; set; }

        [DataMember(Name = "snmpV3AuthentycationMethod")]
        public AuthProtocol SnmpV3AuthentycationMethod { get; set; }

        [DataMember(Name = "snmpV3IsEncryption")]
        public bool SnmpV3IsEncryption { get; set; }

        [DataMember(Name = "snmpV3EncryptionType")]
        public PrivProtocol SnmpV3EncryptionType { get; set; }

        /// <summary>
        /// Nested contract object that may be null; neither IsValidData nor Clone looks inside it.
        /// </summary>
        [DataMember(Name = "isNewPasswordSet")]
        public NewPasswordSet IsNewPasswordSet { get; set; }

        [DataMember(Name = "systemFirmwareVersion")]
        public string SystemFirmwareVersion { get; set; }

        /// <summary>
        /// MemberwiseClone copies values and references, so the copy shares the same NewPasswordSet
        /// instance, and changing its flags through one object shows in the other.
        /// </summary>
        public DeviceConnectionParams Clone()
        {
            return (DeviceConnectionParams)MemberwiseClone();
        }

        /// <summary>The values a device needs are there: a positive SNMP timeout, retries not below zero, a read
        /// community for SNMP v1/v2c and a user name for SNMP v3.</summary>
        public bool IsValidData()
        {
            // Example: timeout 5000, retries 0, v1/v2c on and ReadCommunity null gives false;
            // turning v1/v2c off gives true, since each SNMP check applies only when its flag is
            // set.
            return SnmpTimeout > 0 && SnmpRetries >= 0
                && (!IsUseSnmpv1v2 || !string.IsNullOrEmpty(ReadCommunity))
                && (!IsUseSnmpv3 || !string.IsNullOrEmpty(SnmpV3UserName));
        }
    }
}
