/*
 * Polling data categories numbered 0 to 3, also used as the keys of
 * GWPollingCompletedEventModel.DeviceIds.
 */
namespace OBROVIK.Utility.DomainModel.Polling.Enum
{
    public enum PollingCategory
    {
        Counters,
        Consumables,
        Alerts,
        Usbs
    }
}
