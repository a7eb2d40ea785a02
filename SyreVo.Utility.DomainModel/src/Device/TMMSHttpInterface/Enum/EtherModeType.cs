/*
 * The Ethernet link state. 0 means no link, and the speed rises with the value, with half duplex
 * listed before full for 10 and 100 Mbit.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum EtherModeType
    {
        ETH_NO_LINK = 0,
        ETH_10BASE_HALF = 1,
        ETH_10BASE_FULL = 2,
        ETH_100BASE_HALF = 3,
        ETH_100BASE_FULL = 4,
        ETH_1000BASE = 5,
        ETH_10GBASE = 6,
        ETH_40GBASE = 7,
        ETH_100GBASE = 8,
    }
}
