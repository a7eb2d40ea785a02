// Stand-in for Lextm.SharpSnmpLib (not served on NuGet), written for SyreVo: one variable binding of
// an SNMP answer (OID, BER type and decoded value).
using System.Net;
using System.Text;

namespace Lextm.SharpSnmpLib
{
    public enum SnmpType : byte
    {
        Integer32 = 0x02,
        OctetString = 0x04,
        Null = 0x05,
        ObjectIdentifier = 0x06,
        IPAddress = 0x40,
        Counter32 = 0x41,
        Gauge32 = 0x42,
        TimeTicks = 0x43,
        Opaque = 0x44,
        Counter64 = 0x46,
        NoSuchObject = 0x80,
        NoSuchInstance = 0x81,
        EndOfMibView = 0x82
    }

    public class Variable
    {
        public Variable(string id, SnmpType type, object data)
        {
            Id = id;
            Type = type;
            Data = data;
        }

        /// <summary>OID in dotted form without a leading dot.</summary>
        public string Id { get; }

        public SnmpType Type { get; }

        /// <summary>int (Integer32), uint (Counter32/Gauge32/TimeTicks), ulong (Counter64), byte[] (OctetString/Opaque),
        /// string (OID), IPAddress, or null (Null and the no-such/end-of-view markers).</summary>
        public object Data { get; }

        public bool Exists => Type != SnmpType.NoSuchObject && Type != SnmpType.NoSuchInstance && Type != SnmpType.EndOfMibView;

        public override string ToString()
        {
            return Data is byte[] bytes ? Encoding.UTF8.GetString(bytes).TrimEnd('\0') : Data?.ToString();
        }
    }
}
