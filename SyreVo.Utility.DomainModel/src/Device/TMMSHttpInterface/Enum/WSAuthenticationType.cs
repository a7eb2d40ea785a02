/*
 * The web service authentication mode. Local and Basic alias LOCAL_AUTHENTICATION 0, and Admin
 * aliases DEVICE_AUTHENTICATION 1.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum WSAuthenticationType
    {
        LOCAL_AUTHENTICATION = 0,
        DEVICE_AUTHENTICATION = 1,
        Local = LOCAL_AUTHENTICATION,
        Basic = LOCAL_AUTHENTICATION,
        Admin = DEVICE_AUTHENTICATION,
    }
}
