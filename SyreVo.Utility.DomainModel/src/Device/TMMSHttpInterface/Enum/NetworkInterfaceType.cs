/*
 * Network interface kinds: built-in wired and wireless at 0 and 1, and option interfaces from 2 to
 * 6.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum NetworkInterfaceType
    {
        WIRED = 0,
        WIRELESS = 1,
        OPTION_WIRED = 2,
        OPTION_WIRELESS = 3,
        OPTION_WIFI = 4,
        OPTION_WIFI_DUALBAND = 5,
        OPTION_WIFI_SINGLEBAND = 6,
    }
}
