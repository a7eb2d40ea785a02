/*
 * Why a device went offline. Members take implicit values 0 to 8 in order, so inserting one shifts
 * every later stored number.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum OfflineReason
    {
        OfflineReasonNotAvailable,
        ManuallySet,
        PeriodicalDiscovery,
        RegistrationFailed,
        Unreachable,
        NotExist,
        SerialNumberIcorrect,
        DeviceConnectivityLost,
        AgentDeviceMismatch
    }
}
