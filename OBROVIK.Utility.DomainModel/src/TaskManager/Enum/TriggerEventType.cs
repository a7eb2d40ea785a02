/*
 * Events that can start a triggered task, picked in TriggerDefinition.TriggerEvent.
 */
namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    public enum TriggerEventType
    {
        PropertyChanged,
        DeviceDiscovered
    }
}
