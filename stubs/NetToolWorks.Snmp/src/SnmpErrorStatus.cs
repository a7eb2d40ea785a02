// Stand-in for NetToolWorks.Snmp (not served on NuGet), written for SyreVo: the error-status of an SNMP
// answer, numbered as in the PDU's error-status field.
namespace NetToolWorks.Snmp
{
    public enum SnmpErrorStatus
    {
        SNMP_OK = 0,
        SNMP_NOSUCHNAME = 2,
        SNMP_GENERR = 5
    }
}
