/*
 * The answer to a device registration permission check, with five distinct values from 1 to 5,
 * each followed by two aliases; for example, Allowed and Granted both equal CanBeRegistered. The
 * value 0 has no name.
 */
namespace SyreVo.Utility.DomainModel.DeviceRegistration.Enums
{
    public enum DeviceRegistrationPermission
    {
        CanBeRegistered = 1,
        DeviceIsNotExists = 2,
        LimitReached = 3,
        WaitTillPreviousOperationsFinish = 4,
        UnableToGetPermission = 5,
        Allowed = CanBeRegistered,
        Granted = CanBeRegistered,
        DeviceNotFound = DeviceIsNotExists,
        Device_DoesntExist = DeviceIsNotExists,
        OverLimit = LimitReached,
        Limit_reached = LimitReached,
        UnderRegistrationLimit = WaitTillPreviousOperationsFinish,
        HaveToWait = WaitTillPreviousOperationsFinish,
        Unexpected = UnableToGetPermission,
        GeneralFailure = UnableToGetPermission
    }
}
