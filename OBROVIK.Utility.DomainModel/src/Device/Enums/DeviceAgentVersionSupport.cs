/*
 * Support levels of a device agent. Unsupported and NotSupported share 0, and
 * Version_3_8_and_earlier, LowerThan14 and HigherThan14 alias 8, 9 and 10. SupportedFull and
 * SupportedProxy are 16 and 17.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum DeviceAgentVersionSupport
    {
        Unsupported = 0,
        NotSupported = 0,
        SNMPSupported = 1,
        ExternalAgentSupported = 2,
        MPADeviceAgentMaybeSupported = 3,
        MPADeviceAgentDefinitelyNotSupported = 4,
        OEM_TDRS = 5,
        OEM_801 = 6,
        OEM_802 = 7,
        Version1_0 = 8,
        Version1_2or1_3 = 9,
        Version1_4UpOrLater = 10,
        Version2 = 11,
        Version3 = 12,
        Version_3_8_and_earlier = Version1_0,
        LowerThan14 = Version1_2or1_3,
        HigherThan14 = Version1_4UpOrLater,
        SupportedFull = 16,
        SupportedProxy = 17
    }
}
