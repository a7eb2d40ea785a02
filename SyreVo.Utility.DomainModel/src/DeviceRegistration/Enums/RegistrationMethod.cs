using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceRegistration.Enums
{
    /// <summary>
    /// Often Registration methods are used, which constitutes a dichotomy.
    /// That's why I uses an enum with only two possible values rather then
    /// some mess with values being checked against strings.
    /// </summary>
    /// 
    [DataContract(Name = "registrationMethod")]
    public enum RegistrationMethod
    {
        [EnumMember]
        Manual = 1,
        [EnumMember]
        Automatic = 2,
        ManualRegistration = Manual,
        ManualDiscovery = Automatic,
    }
}
