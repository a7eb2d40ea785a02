/*
 * XML shape of a device's communication settings for the TMMS HTTP interface;
 * CommunicationSettings.ToTmmsModel fills it. XmlSerializer writes each property under its element
 * name. The int fields are always written, while each nullable enum is written only when its
 * ShouldSerialize method returns true, which is when it has a value. This lets the null SNMP
 * fields of the unused protocol drop out of the XML.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class CommunicationSetting {
        [XmlElement("print_port")]
        public int PrintPort {
            get;
            set;
        }

        /// <summary>
        /// ToTmmsModel does not set this, so it stays null unless other code assigns it, and a null
        /// string element is not written.
        /// </summary>
        [XmlElement("command_center_password")]
        public string CommandCenterPassword {
            get;
            set;
        }

        [XmlElement("snmp_timeout")]
        public int SNMPTimeout {
            get;
            set;
        }

        [XmlElement("snmp_retries")]
        public int SNMPRetries {
            get;
            set;
        }

        [XmlElement("snmp_protocol_mode")]
        public SNMPProtocolModeType? SNMPProtocolModeType {
            get;
            set;
        }

        [XmlElement("snmp_read_community")]
        public string SNMPReadCommunity {
            get;
            set;
        }

        [XmlElement("snmp_write_community")]
        public string SNMPWriteCommunity {
            get;
            set;
        }

        [XmlElement("snmp_username")]
        public string SNMPUsername {
            get;
            set;
        }

        [XmlElement("snmp_password")]
        public string SNMPPassword {
            get;
            set;
        }

        [XmlElement("snmp_authentication")]
        public OnOffType? SNMPAuthentication {
            get;
            set;
        }

        [XmlElement("snmp_authentication_type")]
        public SNMPAuthenticationType? SNMPAuthenticationType {
            get;
            set;
        }

        [XmlElement("snmp_privacy")]
        public OnOffType? SNMPPrivacy {
            get;
            set;
        }

        [XmlElement("snmp_privacy_type")]
        public SNMPPrivacyType? SNMPPrivacyType {
            get;
            set;
        }

        [XmlElement("ws_use_ssl")]
        public OnOffType? WSUseSSL {
            get;
            set;
        }

        [XmlElement("ws_authentication_mode")]
        public WSAuthenticationType? WSAuthenticationType {
            get;
            set;
        }

        [XmlElement("ws_user_name")]
        public string WSUserName {
            get;
            set;
        }

        [XmlElement("ws_password")]
        public string WSPassword {
            get;
            set;
        }

        [XmlElement("snmp_context")]
        public string SNMPContext {
            get;
            set;
        }

        /// <summary>
        /// XmlSerializer finds these methods by the pattern ShouldSerialize plus the property name.
        /// If a property is renamed without renaming its method, the link breaks and the null check
        /// no longer applies.
        /// </summary>
        public bool ShouldSerializeSNMPAuthentication() {
            return this.SNMPAuthentication.HasValue;
        }

        public bool ShouldSerializeSNMPAuthenticationType() {
            return this.SNMPAuthenticationType.HasValue;
        }

        public bool ShouldSerializeSNMPPrivacy() {
            return this.SNMPPrivacy.HasValue;
        }

        public bool ShouldSerializeSNMPPrivacyType() {
            return this.SNMPPrivacyType.HasValue;
        }

        public bool ShouldSerializeWSUseSSL() {
            return this.WSUseSSL.HasValue;
        }

        public bool ShouldSerializeWSAuthenticationType() {
            return this.WSAuthenticationType.HasValue;
        }
    }
}
