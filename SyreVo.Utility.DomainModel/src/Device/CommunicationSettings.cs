/*
 * Holds a device's communication settings as exchanged over a data contract: TCP port, SNMP
 * timing, either SNMP v1/v2 communities or SNMPv3 user credentials, and web-service SSL and login
 * values. IsValid checks the text fields against the shared ValidationRegex and length limits, and
 * SnmpType decides whether the community rules or the SNMPv3 rules apply. The Range, Required and
 * StringLength attributes are enforced only by a DataAnnotations validator, not by IsValid.
 * ToTmmsModel and ToObrovikModel convert the same values into the two outbound models, and each
 * copies only the SNMP fields of the selected protocol.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;

namespace SyreVo.Utility.DomainModel.Device {
    using TMMSCommunicationSetting = TMMSHttpInterface.CommunicationSetting;
    using TMMSOnOffType = TMMSHttpInterface.Enum.OnOffType;
    using TMMSWSAuthenticationType = TMMSHttpInterface.Enum.WSAuthenticationType;
    using TMMSSNMPAuthenticationType = TMMSHttpInterface.Enum.SNMPAuthenticationType;
    using TMMSSNMPPrivacyType = TMMSHttpInterface.Enum.SNMPPrivacyType;
    using TMMSSNMPProtocolModeType = TMMSHttpInterface.Enum.SNMPProtocolModeType;

    [DataContract(Name = "communicationSettings")]
    public class CommunicationSettings {
        [Required]
        [Range(1024, 65535)]
        [DataMember(Name = "tcpPort")]
        public int TcpPort { get; set; }

        /// <summary>
        /// Serialized as timeout, not snmpTimeout; the 5 to 120 range holds only through attribute
        /// validation.
        /// </summary>
        [Required]
        [Range(5, 120)]
        [DataMember(Name = "timeout")]
        public int SnmpTimeout { get; set; }

        [Required]
        [Range(0, 5)]
        [DataMember(Name = "snmpRetries")]
        public int SnmpRetries { get; set; }

        [Required]
        [DataMember(Name = "snmpType")]
        public Enums.SnmpType SnmpType { get; set; }

        [DataMember(Name = "readCommunity")]
        public string ReadCommunity { get; set; }

        [DataMember(Name = "writeCommunity")]
        public string WriteCommunity { get; set; }

        [DataMember(Name = "snmpV3UserName")]
        public string SnmpV3UserName { get; set; }

        [DataMember(Name = "snmpV3Password")]
        public string SnmpV3Password { get; set; }

        [DataMember(Name = "snmpV3ContextName")]
        public string SNMPContextName { get; set; }

        /// <summary>
        /// Null means SNMPv3 authentication is off in both conversions.
        /// </summary>
        [DataMember(Name = "snmpV3Authentication")]
        public AuthProtocol? SnmpV3Authentication { get; set; }

        /// <summary>
        /// Null means SNMPv3 encryption is off in both conversions.
        /// </summary>
        [DataMember(Name = "encryption")]
        public PrivProtocol? Encryption { get; set; }

        [DataMember(Name = "useSsl")]
        public bool IsUseSsl { get; set; }

        [DataMember(Name = "authenticationType")]
        public OBROVIK.Utility.DomainModel.Device.Enums.AuthenticateModeValues AuthenticationType { get; set; }

        [DataMember(Name = "userName")]
        [StringLength(64)]
        public string UserName { get; set; }

        [DataMember(Name = "password")]
        [StringLength(256)]
        public string Password { get; set; }

        /// <summary>
        /// Both checks must pass. devicesCount matters only for the SNMPv3 password rule, where a
        /// count of 1 lets the password be null.
        /// </summary>
        public bool IsValid(int devicesCount) {
            return this.IsValidSnmp(devicesCount) && this.IsValidCredential(this.UserName);
        }

        /// <summary>
        /// Any SnmpType other than SnmpV1V2 goes through the SNMPv3 rules. The fields of the
        /// protocol not chosen are ignored, so a bad community does not fail an SNMPv3 setting.
        /// </summary>
        private bool IsValidSnmp(int devicesCount) {
            return this.SnmpType == Enums.SnmpType.SnmpV1V2
                ? this.IsValidSnmpCommunity(ReadCommunity) && this.IsValidSnmpCommunity(WriteCommunity)
                : this.IsValidSnmpV3UserName()
                    && this.IsValidSnmpV3Password(devicesCount);
        }

        /// <summary>
        /// Rejects null and empty, then allows 1 to 33 characters from the regex set. For example,
        /// a 34-character community fails.
        /// </summary>
        private bool IsValidSnmpCommunity(string property) {
            return !string.IsNullOrEmpty(property) && property.Length >= 1 && property.Length <= 33
                && ValidationRegex.IsMatch(property);
        }

        /// <summary>
        /// An absent user name passes. A present one only needs every character to be in the regex
        /// set; its length is limited only by the StringLength attribute.
        /// </summary>
        private bool IsValidCredential(string credential) {
            return string.IsNullOrEmpty(credential) || ValidationRegex.IsMatch(credential);
        }

        /// <summary>
        /// Null or empty passes; otherwise the name may have at most 32 characters from the regex
        /// set.
        /// </summary>
        private bool IsValidSnmpV3UserName() {
            return string.IsNullOrEmpty(this.SnmpV3UserName)
                || (this.SnmpV3UserName.Length <= 32 && ValidationRegex.IsMatch(this.SnmpV3UserName));
        }

        /// <summary>
        /// A null password is accepted only when devicesCount is exactly 1; an empty string never
        /// passes. Otherwise 8 to 32 regex-set characters are needed: "abcdefg" (7 characters)
        /// fails and "abcdefgh" (8) passes.
        /// </summary>
        private bool IsValidSnmpV3Password(int devicesCount) {
            return (this.SnmpV3Password == null && devicesCount == 1)
                || (!string.IsNullOrEmpty(this.SnmpV3Password) && this.SnmpV3Password.Length >= 8
                    && this.SnmpV3Password.Length <= 32 && ValidationRegex.IsMatch(this.SnmpV3Password));
        }

        /// <summary>
        /// Booleans and the auth mode become numeric enum values by cast. IsUseSsl true gives 1 and
        /// false gives 0. An AuthenticationType whose numeric value is 0 gives 0, and any other
        /// value gives 1. A null UserName or Password stays null.
        /// </summary>
        public TMMSCommunicationSetting ToTmmsModel() {
            TMMSCommunicationSetting tmmsModel = new TMMSCommunicationSetting {
                PrintPort = TcpPort,
                SNMPTimeout = SnmpTimeout,
                SNMPRetries = SnmpRetries,
                WSUseSSL = (TMMSOnOffType?) (IsUseSsl ? 1 : 0),
                WSAuthenticationType = (TMMSWSAuthenticationType?) (this.AuthenticationType == 0 ? 0 : 1),
                WSUserName = UserName,
                WSPassword = Password
            };

            // Only the selected protocol's fields are filled and the rest stay null, so
            // CommunicationSetting's ShouldSerialize methods leave those nullable enums out of the
            // XML. A SnmpType that matches neither case leaves SNMPProtocolModeType null.
            switch (SnmpType) {
                case Enums.SnmpType.SnmpV1V2:
                    tmmsModel.SNMPProtocolModeType = TMMSHttpInterface.Enum.SNMPProtocolModeType.SNMPV1V2;
                    tmmsModel.SNMPReadCommunity = ReadCommunity;
                    tmmsModel.SNMPWriteCommunity = WriteCommunity;
                    break;
                case Enums.SnmpType.SnmpV3:
                    tmmsModel.SNMPProtocolModeType = TMMSHttpInterface.Enum.SNMPProtocolModeType.SNMPV3;
                    tmmsModel.SNMPUsername = SnmpV3UserName;
                    tmmsModel.SNMPPassword = SnmpV3Password;
                    tmmsModel.SNMPContext = SNMPContextName;
                    tmmsModel.SNMPAuthentication = (TMMSOnOffType?) (SnmpV3Authentication != null ? 1 : 0);
                    // No authentication and MD5 both map to 0, and any other protocol maps to 1.
                    // Only SNMPAuthentication tells these two 0 cases apart.
                    tmmsModel.SNMPAuthenticationType = (TMMSSNMPAuthenticationType?) (SnmpV3Authentication == null
                        ? 0
                        : SnmpV3Authentication == AuthProtocol.MD5 ? 0 : 1);
                    tmmsModel.SNMPPrivacy = (TMMSOnOffType?) (Encryption == null ? 0 : 1);
                    // Null, and every protocol except DES, map to 0; DES maps to 1. SNMPPrivacy (0
                    // or 1) marks whether encryption is on at all.
                    tmmsModel.SNMPPrivacyType = (TMMSSNMPPrivacyType?) (Encryption == null
                        ? 0
                        : Encryption == PrivProtocol.DES ? 1 : 0);
                    break;
            }

            return tmmsModel;
        }

        /// <summary>
        /// A null web login user name or password becomes an empty string. For the two known
        /// SnmpType values exactly one of IsUseSnmpv1v2 and IsUseSnmpv3 is true; for any other
        /// value neither is.
        /// </summary>
        public DeviceConnectionParams ToObrovikModel() {
            var connectionParams = new DeviceConnectionParams {
                TcpPort = TcpPort,
                SnmpTimeout = SnmpTimeout,
                SnmpRetries = SnmpRetries,
                IsUseSSL = IsUseSsl,
                AuthenticationType = this.AuthenticationType,
                LoginUserName = UserName ?? string.Empty,
                LoginPassword = Password ?? string.Empty,
                IsUseSnmpv1v2 = SnmpType == Enums.SnmpType.SnmpV1V2,
                IsUseSnmpv3 = SnmpType == Enums.SnmpType.SnmpV3,
            };

            switch (SnmpType) {
                case Enums.SnmpType.SnmpV1V2:
                    connectionParams.ReadCommunity = ReadCommunity;
                    connectionParams.WriteCommunity = WriteCommunity;
                    break;
                // Each nullable SNMPv3 option is split into an on/off flag plus a method. Null
                // authentication gives false with MD5, and null encryption gives false with AES,
                // so the method fields are never null. A null user name becomes empty, but the
                // password is passed on as is.
                case Enums.SnmpType.SnmpV3:
                    connectionParams.SnmpV3UserName = SnmpV3UserName ?? string.Empty;
                    connectionParams.SnmpV3Password = SnmpV3Password;
                    connectionParams.SnmpV3Authentycation = SnmpV3Authentication != null;
                    connectionParams.SnmpV3AuthentycationMethod = this.SnmpV3Authentication
                        ?? AuthProtocol.MD5;
                    connectionParams.SnmpV3IsEncryption = this.Encryption != null;
                    connectionParams.SnmpV3EncryptionType = this.Encryption ?? PrivProtocol.AES;
                    connectionParams.SnmpV3ContextName = SNMPContextName;
                    break;
            }
            return connectionParams;
        }

        /// <summary>
        /// Shallow copy. Every property is a string, number, bool or enum, so setting a property on
        /// the copy leaves the source unchanged.
        /// </summary>
        public CommunicationSettings Clone() {
            return (CommunicationSettings) this.MemberwiseClone();
        }

        /// <summary>
        /// The verbatim string spans three source lines, so its line breaks and leading spaces are
        /// part of the result. Neither password is included.
        /// </summary>
        public override string ToString() {
            return $@"TcpPort - {TcpPort}, SnmpTimeout - {SnmpTimeout}, SnmpRetries - {SnmpRetries}, ReadCommunity - {ReadCommunity},
                WriteCommunity - {WriteCommunity}, Username - {UserName}, SnmpV3UserName - {SnmpV3UserName},
                SnmpV3Authentication - {SnmpV3Authentication}, Encryption - {Encryption}";
        }

        /// <summary>
        /// Shared by all validators. It matches one or more characters, each an ASCII letter, a
        /// digit, a punctuation mark from the set, or whitespace; the + makes an empty string fail.
        /// </summary>
        private static readonly Regex ValidationRegex =
            new Regex(@"^[a-zA-Z0-9!""#$%&'()*+,-.\/:;<=>?@[\\\]^_`{|}~\s]+$");
    }
}
