/*
 * USB device kinds: IC_CARD_READER 0, KEYBOARD 1 or USB_MEMORY 2.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum USBDeviceType
    {
        IC_CARD_READER = 0,
        KEYBOARD = 1,
        USB_MEMORY = 2,
    }
}
