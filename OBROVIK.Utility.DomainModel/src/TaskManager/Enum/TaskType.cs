/*
 * Kinds of task carried by ScheduleTaskRequest and TaskListResult; each value is given explicitly,
 * so reordering the members keeps the stored numbers.
 */
namespace OBROVIK.Utility.DomainModel.TaskManager.Enum
{
    public enum TaskType
    {
        Adhoc = 0,
        Immediate = 1,
        ActionTask = 2,
        DeviceTracker = 3,
        DiscoverHosts = 4,
        InstallLocalAgent = 5,
        UninstallLocalAgent = 6,
        RegisterDevices = 7,
        SingleDevicePostByNotification = 8,
        SyreVo_EvriZa = 9
    }
}
