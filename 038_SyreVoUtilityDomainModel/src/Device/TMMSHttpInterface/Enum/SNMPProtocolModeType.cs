using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum SNMPProtocolModeType
    {
        SNMPV1V2 = 0,
        SNMPV3 = 1,
    }
}
