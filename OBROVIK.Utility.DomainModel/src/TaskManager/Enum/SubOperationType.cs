/*
 * Sub-operation kinds with explicit values 0 to 5; DeviceRegistrationResult, at 0, is the value an
 * unset field holds.
 */
namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    public enum SubOperationType
    {
        DeviceRegistrationResult = 0,
        FirmwareUpdateSuboperation = 1,
        GetDeviceCapabilities = 2,
        RetriveAndWriteDeviceListData = 3,
        VALIDATION = 4,
        _DESCRIPTOR = 5
    }
}
