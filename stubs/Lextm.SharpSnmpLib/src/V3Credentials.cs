// Stand-in for Lextm.SharpSnmpLib (not served on NuGet), written for SyreVo: the SNMP v3 user (user-based security
// model) that a request is sent as; see Messaging/Messenger.V3.cs.
namespace Lextm.SharpSnmpLib
{
    public class V3Credentials
    {
        public string UserName { get; set; }

        /// <summary>Authentication pass phrase; null sends the request without authentication (noAuthNoPriv).</summary>
        public string AuthPassword { get; set; }

        /// <summary>HMAC-SHA-96 when true, else HMAC-MD5-96.</summary>
        public bool Sha { get; set; }

        /// <summary>Privacy pass phrase; null sends the request without encryption.</summary>
        public string PrivPassword { get; set; }

        /// <summary>AES-128-CFB when true, else DES-CBC.</summary>
        public bool Aes { get; set; }

        public string ContextName { get; set; }
    }
}
