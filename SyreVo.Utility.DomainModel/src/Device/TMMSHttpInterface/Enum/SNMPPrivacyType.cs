/*
 * The SNMP privacy cipher, AES 0 or DES 1, with Aes and Des as aliases.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum SNMPPrivacyType
    {
        AES = 0,
        DES = 1,
        Aes = AES,
        Des = DES,
    }
}
