/*
 * Two modes: 0 for v1/v2c and 1 for v3, each reachable through several alias spellings for parsing
 * by name.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum SNMPProtocolModeType
    {
        SNMPV1V2 = 0,
        SNMPV3 = 1,
        SNMPv1v2c = SNMPV1V2,
        V1V2 = SNMPV1V2,
        SNMP_V1_V2 = SNMPV1V2,
        SNMPv3 = SNMPV3,
        V3 = SNMPV3,
        SNMP_V3 = SNMPV3,
    }
}
