/*
 * XML settings for the gateway's XMPP connection: server and port, BOSH connection-manager server
 * and timeout, agent and manager JIDs, and a client timeout. The port is an int and is always
 * written. Both timeouts are nullable and are written only when set, through their ShouldSerialize
 * methods.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface {
    public class XMPPSettings {
        [XmlElement("xmpp_server")]
        public string XMPPServer {
            get;
            set;
        }

        [XmlElement("xmpp_port")]
        public int XMPPPort {
            get;
            set;
        }

        [XmlElement("xmpp_bosh_cm_server")]
        public string XMPPBoschServer {
            get;
            set;
        }

        [XmlElement("xmpp_bosh_timeout")]
        public int? XMPPBoshTimeOut {
            get;
            set;
        }

        [XmlElement("agent_jid")]
        public string AgentJID {
            get;
            set;
        }

        [XmlElement("manager_jid")]
        public string ManagerJID {
            get;
            set;
        }

        [XmlElement("client_timeout")]
        public int? ClientTimeout {
            get;
            set;
        }

        /// <summary>
        /// Matched by name to XMPPBoshTimeOut, including its capital O.
        /// </summary>
        public bool ShouldSerializeXMPPBoshTimeOut() {
            return this.XMPPBoshTimeOut.HasValue;
        }

        public bool ShouldSerializeClientTimeout() {
            return this.ClientTimeout.HasValue;
        }
    }
}
