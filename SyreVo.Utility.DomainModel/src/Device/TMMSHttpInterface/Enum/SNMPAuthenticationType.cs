/*
 * MD5 is 0 and SHA1 is 1; Md5 and Sha alias them.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum SNMPAuthenticationType
    {
        MD5 = 0,
        SHA1 = 1,
        Md5 = MD5,
        Sha = SHA1,
    }
}
