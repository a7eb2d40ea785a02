/*
 * The device registration outcome, with localisation keys on the three distinct values 0 to 2.
 */
using System.ComponentModel.DataAnnotations;
using OBROVIK.Utility.DomainModel.Attributes;

namespace SyreVo.Utility.DomainModel.DeviceList.Enums
{
    public enum RegistrationStatus
    {
        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_STATUS-NOT_REGISTERED")]
        NotRegistered = 0,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_STATUS-REGISTERED")]
        Registered = 1,

        [LocalizationKey("DEVICE_LIST-DEVICE_REGISTRATION_FAILED_TO_REGISTER")]
        FailedToRegister = 2,
        /// <summary>
        /// Error has no key of its own and shares the value 2 with FailedToRegister.
        /// </summary>
        Error = FailedToRegister,
    }
}
