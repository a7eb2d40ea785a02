/*
 * A registration outcome in a data contract, Failed 1 or Success 2. DORDALIXCentricDevice is also
 * marked EnumMember and shares the value 2.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceRegistration.Enums
{
    [DataContract(Name = "registrationMethod")]
    public enum RegistrationResult
    {
        [EnumMember]
        Failed = 1,
        [EnumMember]
        Success = 2,
        [EnumMember]
        DORDALIXCentricDevice = Success,
    }
}
