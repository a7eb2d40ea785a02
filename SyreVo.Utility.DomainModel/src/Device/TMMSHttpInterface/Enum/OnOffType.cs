/*
 * OFF is 0 and ON is 1; Off and On alias them.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum OnOffType
    {
        OFF = 0,
        ON = 1,
        Off = OFF,
        On = ON,
    }
}
