/*
 * The registration path: three automatic kinds at 1 to 3, then ManualRegistration 4. No member is
 * 0, so the default value has no name.
 */
namespace SyreVo.Utility.DomainModel.DeviceRegistration.Enums
{
    public enum DetailedRegistrationMethod
    {
        AutoAfterInitialSetup = 1,
        AutoAfterManualDiscovery = 2,
        AutoAfterPeriodicDiscovery = 3,
        ManualRegistration = 4,
        RegisterDevice = ManualRegistration,
        ByModel = ManualRegistration,
    }
}
