/*
 * Kinds of application event, numbered from 0. TaskFinished and its alias PersistTaskFinished are
 * both 5, and DiscoveryDeleted carries on at 6, so inserting a member shifts every later value.
 */
namespace OBROVIK.Utility.DomainModel.Event
{
    public enum ApplicationEventType
    {
        Maintenance,
        GWReset,
        GWResetDBSettings,
        GWMaintenanceRestart,
        GWPollingCompleted,
        TaskFinished,
        PersistTaskFinished = TaskFinished,
        DiscoveryDeleted,
        DevicesDiscovered,
        DevicesForRegistration
    }
}
