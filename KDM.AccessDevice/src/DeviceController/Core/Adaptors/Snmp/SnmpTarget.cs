/*
 * Turns SNMP settings into the end point, version, communities and v3 credentials that the
 * adaptor's requests use. The settings come either from typed SnmpParams or from a loosely typed
 * key table. Both constructors parse the address into an IPEndPoint and build V3Credentials
 * through the same helper, so v1/v2 and v3 targets have the same shape. VersionCode maps the
 * protocol to the library's version each time it is read. With returns a shallow copy that carries
 * per-request timeout and retry overrides.
 */
using System;
using System.Collections;
using System.Net;
using KDM.AccessDevice.DeviceController.Core.ExtraParams;
using Lextm.SharpSnmpLib;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;

namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp
{
    /// <summary>Where and how an SNMP request is sent: agent end point, version, communities or v3 user, timeout (ms) and retries.</summary>
    public class SnmpTarget
    {
        /// <summary>
        /// Address must be a literal IP address: IPAddress.Parse does no name lookup. It throws
        /// FormatException for a host name and ArgumentNullException for null.
        /// </summary>
        public SnmpTarget(SnmpParams snmpParams)
        {
            EndPoint = new IPEndPoint(IPAddress.Parse(snmpParams.Address), snmpParams.Port);
            Protocol = snmpParams.Protocol;
            ReadCommunity = snmpParams.ReadCommunity;
            WriteCommunity = snmpParams.WriteCommunity;
            Timeout = snmpParams.Timeout;
            Retry = snmpParams.Retry;
            Credentials = GetCredentials(snmpParams.Level, snmpParams.User, snmpParams.Password, snmpParams.Hash, snmpParams.Encryption, snmpParams.ContextName);
        }

        /// <summary>Target from the keys of a target-info table ("address", "snmp-version", "snmp-timeout", "snmp-retry", "snmp-readcomm", "snmp-v3-*").</summary>
        public SnmpTarget(Hashtable targetInfo)
        {
            // The end point always uses DefaultPort; the table supplies no port. A non-string
            // "address" fails the cast, and a missing one fails the parse.
            EndPoint = new IPEndPoint(IPAddress.Parse((string)targetInfo["address"]), SnmpParams.DefaultPort);
            // Each entry is used only when it is present with exactly the expected boxed type; any
            // other value falls back to the default. For example, a "snmp-timeout" stored as a
            // long or as a string gives 5000.
            Protocol = targetInfo["snmp-version"] is ProtocolVersion version ? version : ProtocolVersion.V1V2;
            ReadCommunity = targetInfo["snmp-readcomm"] as string;
            Timeout = targetInfo["snmp-timeout"] is int timeout ? timeout : 5000;
            Retry = targetInfo["snmp-retry"] is int retry ? retry : 1;
            // The table has no write-community key, so WriteCommunity stays null unless it is set
            // afterwards.
            Credentials = GetCredentials(targetInfo["snmp-v3-level"] is SecLevel level ? level : SecLevel.NoAuthNoPriv, targetInfo["snmp-v3-usr"] as string, targetInfo["snmp-v3-pwd"] as string,
                targetInfo["snmp-v3-hash"] is AuthProtocol hash ? hash : AuthProtocol.MD5, targetInfo["snmp-v3-encryption"] is PrivProtocol encryption ? encryption : PrivProtocol.DES, targetInfo["snmp-v3-context"] as string);
        }

        public IPEndPoint EndPoint { get; }

        public ProtocolVersion Protocol { get; set; }

        public string ReadCommunity { get; set; }

        public string WriteCommunity { get; set; }

        public int Timeout { get; set; }

        public int Retry { get; set; }

        /// <summary>SNMP v3 user; the one password serves for authentication and privacy.</summary>
        internal V3Credentials Credentials { get; }

        /// <summary>
        /// Computed on every read. V1 maps to V1 and V3 maps to V3; V1V2 and any other value map to
        /// V2.
        /// </summary>
        internal VersionCode VersionCode
        {
            get
            {
                switch (Protocol)
                {
                    case ProtocolVersion.V1:
                        return VersionCode.V1;
                    case ProtocolVersion.V3:
                        return VersionCode.V3;
                    default:
                        return VersionCode.V2;
                }
            }
        }

        private static V3Credentials GetCredentials(SecLevel level, string user, string password, AuthProtocol hash, PrivProtocol encryption, string contextName)
        {
            // The one password becomes the auth password at AuthNoPriv and AuthPriv, and also the
            // privacy password at AuthPriv. For example, NoAuthNoPriv leaves both passwords null
            // whatever password is passed. Sha and Aes are true only for exactly SHA and AES.
            return new V3Credentials
            {
                UserName = user,
                AuthPassword = level != SecLevel.NoAuthNoPriv ? password : null,
                Sha = hash == AuthProtocol.SHA,
                PrivPassword = level == SecLevel.AuthPriv ? password : null,
                Aes = encryption == PrivProtocol.AES,
                ContextName = contextName
            };
        }

        /// <summary>Copy with the per-request overrides of additional parameters ("snmp-timeout" in ms, "snmp-retry").</summary>
        internal SnmpTarget With(Hashtable additionalParams)
        {
            // MemberwiseClone copies references, so the clone shares the original's EndPoint and
            // Credentials objects. Only the clone's Timeout and Retry can change. A null table, a
            // missing key or a non-int value keeps the inherited setting.
            var target = (SnmpTarget)MemberwiseClone();
            if (additionalParams?[ExtraParamsKeys.SnmpTimeout] is int timeout)
                target.Timeout = timeout;
            if (additionalParams?[ExtraParamsKeys.SnmpRetry] is int retry)
                target.Retry = retry;
            return target;
        }
    }
}
