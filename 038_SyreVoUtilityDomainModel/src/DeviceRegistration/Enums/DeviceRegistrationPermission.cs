namespace SyreVo.Utility.DomainModel.DeviceRegistration.Enums
{
    public enum DeviceRegistrationPermission
    {
        CanBeRegistered = 1,
        DeviceIsNotExists = 2,
        LimitReached = 3,
        WaitTillPreviousOperationsFinish = 4,
        UnableToGetPermission = 5
    }
}
