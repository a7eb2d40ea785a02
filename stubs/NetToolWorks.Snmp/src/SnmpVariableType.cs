// Stand-in for NetToolWorks.Snmp (not served on NuGet), written for SyreVo: the syntax of a received SNMP
// variable, numbered by its BER tag.
namespace NetToolWorks.Snmp
{
    public enum SnmpVariableType
    {
        Null = 0x05,
        Integer = 0x02,
        OctetString = 0x04,
        ObjectIdentifier = 0x06,
        IpAddress = 0x40,
        Counter32 = 0x41,
        Gauge32 = 0x42,
        TimeTicks = 0x43,
        Opaque = 0x44,
        Counter64 = 0x46,
        noSuchObject = 0x80,
        noSuchInstance = 0x81,
        endOfMibView = 0x82
    }
}
