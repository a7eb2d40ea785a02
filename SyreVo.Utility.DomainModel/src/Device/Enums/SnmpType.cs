/*
 * Picks the SNMP version family; SNMPv3 is an alias of SnmpV3, 1.
 */
namespace SyreVo.Utility.DomainModel.Device.Enums
{
    public enum SnmpType
    {
        SnmpV1V2 = 0, 
        SnmpV3 = 1,
        SNMPv3 = SnmpV3,
    }
}
