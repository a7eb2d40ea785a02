/*
 * Commands a gateway may accept, named in snake_case with values 0 to 3.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum GatewaySupportedCommand
    {
        send_file = 0,
        restart = 1,
        set_device_setting = 2,
        upgrade_firmware = 3,
    }
}
