/*
 * Numbers the ways a device can be connected. USB and UsbCableConnect share 4, so both names stand
 * for one stored value, and ToString on 4 may give either.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum ConnectionType
    {
        Direct = 0,
        Indirect = 1,
        IndirectFiery = 2,
        IndirectFierySD = 3,
        USB = 4,
        UsbCableConnect = 4,
        Ldap = 5,
        DFE = 6,
        IPP = 7,
        EMAIL = 8,
        Legacy = 9,
        ThirdPartyLegacy = 10,
        Zenvivia = 11,
        CommandCenter = 12,
        CommandCenterRx = 13
    }
}
