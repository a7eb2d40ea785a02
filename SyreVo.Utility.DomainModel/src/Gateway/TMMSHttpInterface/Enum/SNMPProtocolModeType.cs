/*
 * Implicit values give SNMPV1V2 0 and SNMPV3 1, as in the Device enum, but the aliases differ, for
 * example SNMPv12c here against SNMPv1v2c there.
 */
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum SNMPProtocolModeType
    {
        /// <summary>
        /// SNMPV1V2
        /// </summary>
        SNMPV1V2,
        /// <summary>
        /// SNMPV3
        /// </summary>
        SNMPV3,
        SNMPv1v2 = SNMPV1V2,
        SNMPv12c = SNMPV1V2,
        SNMP_V1_V2 = SNMPV1V2,
        SNMPv3 = SNMPV3,
        SNMP_V3 = SNMPV3,
    }
}
