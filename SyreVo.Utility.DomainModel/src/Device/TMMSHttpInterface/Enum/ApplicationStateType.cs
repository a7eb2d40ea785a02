/*
 * The run state of an application: READY 0, RUNNING 1 or ERROR 2.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum ApplicationStateType
    {
        READY = 0,
        RUNNING = 1,
        ERROR = 2,
    }
}
