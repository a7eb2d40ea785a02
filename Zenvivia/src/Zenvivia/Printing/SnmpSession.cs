/*
 * Reads one printer's SNMP agent on UDP port 161 for IPrinterManager. Every GET and GET-NEXT entry
 * point funnels into Request, which strips any prefix before ".1.3." and sends a VersionCode.V2
 * request through Messenger, using the session's community and timeout. Request then wraps the
 * answer in an SnmpVariableWrapper. The errors Request catches (an error answer or a timeout) give
 * null plus an SnmpErrorStatus instead of an exception. Octet-string values are also decoded to
 * text with Encoding, which is UTF-8 unless changed.
 */
using System;
using System.Net;
using System.Text;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
using NetToolWorks.Snmp;

namespace Zenvivia.Printing
{
    /// <summary>
    /// SNMP v1/v2c access to one printer (UDP port 161), as the auditors and device managers use it.
    /// An OID may carry a prefix (a path or the network address) before its ".1.3." part.
    /// </summary>
    public class SnmpSession : IPrinterManager
    {
        private readonly IPEndPoint endpoint;
        private readonly string community;

        public SnmpSession(IPAddress address, string community, int timeout)
        {
            this.endpoint = new IPEndPoint(address, 161);
            this.community = community;
            this.Timeout = timeout;
            this.Encoding = Encoding.UTF8;
        }

        public int Timeout { get; set; }

        public bool UseAlternateTransport { get; set; }

        public IPAddress Address
        {
            get { return this.endpoint.Address; }
        }

        public Encoding Encoding { get; set; }

        /// <summary>GET-NEXT: the variable after the given OID.</summary>
        public SnmpVariableWrapper GetSnmpVariable(string oid, out SnmpErrorStatus status)
        {
            return this.GetNextFromIp(oid, out status);
        }

        public SnmpVariableWrapper Get(string oid)
        {
            SnmpErrorStatus status;
            return this.GetFromIp(oid, out status);
        }

        public SnmpVariableWrapper GetFromIp(string oid)
        {
            SnmpErrorStatus status;
            return this.GetFromIp(oid, out status);
        }

        public SnmpVariableWrapper GetFromIp(string oid, out SnmpErrorStatus status)
        {
            return this.Request(oid, false, out status);
        }

        public SnmpVariableWrapper GetNextFromIp(string oid, out SnmpErrorStatus status)
        {
            return this.Request(oid, true, out status);
        }

        /// <summary>A variable that the agent does not have, or no answer, gives null.</summary>
        private SnmpVariableWrapper Request(string oid, bool next, out SnmpErrorStatus status)
        {
            status = SnmpErrorStatus.SNMP_OK;
            int start = oid.IndexOf(".1.3.");
            // Only a ".1.3." after position 0 counts as a prefix: "lpt/.1.3.6.1.2.1.1.1.0" becomes
            // "1.3.6.1.2.1.1.1.0", while an OID that already starts with ".1.3." keeps start 0 and
            // only loses its outer dots.
            string id = (start > 0 ? oid.Substring(start) : oid).Trim('.');
            try
            {
                // GET returns a list, and only its first entry, for the one OID sent, is used.
                Variable variable = next
                    ? Messenger.GetNext(VersionCode.V2, this.endpoint, this.community, id, this.Timeout)
                    : Messenger.Get(VersionCode.V2, this.endpoint, this.community, new[] { id }, this.Timeout)[0];
                if (!variable.Exists)
                {
                    status = SnmpErrorStatus.SNMP_NOSUCHNAME;
                    return null;
                }
                return this.Wrap(variable);
            }
            catch (ErrorException e)
            {
                // Error-status 2 is noSuchName, the way v1-style agents report a missing variable;
                // any other error-status becomes GENERR, as does a timeout below.
                status = e.ErrorStatus == 2 ? SnmpErrorStatus.SNMP_NOSUCHNAME : SnmpErrorStatus.SNMP_GENERR;
                return null;
            }
            catch (Lextm.SharpSnmpLib.Messaging.TimeoutException)
            {
                status = SnmpErrorStatus.SNMP_GENERR;
                return null;
            }
        }

        private SnmpVariableWrapper Wrap(Variable variable)
        {
            SnmpVariableWrapper wrapper = new SnmpVariableWrapper();
            wrapper.ObjectIdentifier = "." + variable.Id;
            // This cast needs SnmpVariableType to use the SNMP type codes as its numbers.
            wrapper.Type = (SnmpVariableType)(byte)variable.Type;
            byte[] bytes = variable.Data as byte[];
            wrapper.ValueByte = bytes;
            // Byte values are kept raw in ValueByte and decoded as text with trailing NULs cut,
            // e.g. 41 42 00 under UTF-8 gives "AB"; other values pass through as Data with
            // ValueByte null.
            wrapper.Value = bytes != null ? this.Encoding.GetString(bytes).TrimEnd('\0') : variable.Data;
            return wrapper;
        }
    }
}
