/*
 * Keys of the texts IResourceManager supplies; ResourceManager returns each member's name as its
 * text, so renaming a member changes that text.
 */
namespace OBROVIK.Utility.Resources
{
    public enum StringKey
    {
        Description,
        DeviceResultTaskCreateBy,
        DeviceResultTaskFinishTime,
        DeviceResultTaskName,
        DeviceResultTaskStartTime,
        DeviceResultTaskStatus,
        EventType,
        Hostname,
        IPAddress,
        ModelName,
        NGWRegistrationTimestamp,
        OperationList,
        Outcome,
        Reason,
        Result,
        SerialNumber,
        SubOperation,
        SubOperationName,
        SubOperationValue,
        UserID
    }
}
