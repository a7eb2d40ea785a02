// Stand-in for Lextm.SharpSnmpLib (not served on NuGet), written for SyreVo: the SNMP protocol version.
// The value is the one carried in the message's version field.
namespace Lextm.SharpSnmpLib
{
    public enum VersionCode
    {
        V1 = 0,
        V2 = 1,
        V3 = 3
    }
}
