/*
 * Declares the SNMP calls an auditor makes: single gets, with or without an error status, a
 * get-next step for walking tables, and timeout, transport, address and encoding settings.
 * LiveAuditAll passes its open SnmpSession where this interface is expected.
 */
using System.Net;
using System.Text;
using NetToolWorks.Snmp;

namespace Zenvivia.Printing
{
    /// <summary>The SNMP access of an auditor to the printer being audited.</summary>
    public interface IPrinterManager
    {
        SnmpVariableWrapper Get(string oid);

        SnmpVariableWrapper GetFromIp(string oid);

        SnmpVariableWrapper GetFromIp(string oid, out SnmpErrorStatus status);

        SnmpVariableWrapper GetNextFromIp(string oid, out SnmpErrorStatus status);

        int Timeout { get; set; }

        bool UseAlternateTransport { get; set; }

        IPAddress Address { get; }

        Encoding Encoding { get; }
    }
}
