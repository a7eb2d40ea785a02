/*
 * Kinds of device. Printer aliases DEVICE_AGENT, 0, and Mfp aliases MFP, 3.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum DeviceType
    {
        DEVICE_AGENT = 0,
        LEGACY_DEVICE = 1,
        COMPETITOR_DEVICE = 2,
        Printer = DEVICE_AGENT,
        MFP = 3,
        Mfp = MFP,
        EngineAgent = 4,
        Peripheral = 5,
    }
}
