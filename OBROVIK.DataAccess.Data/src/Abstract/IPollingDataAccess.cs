namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Counts the pollings of a device since the gateway started ("Device".gw_*_polling_count).
    /// </summary>
    public interface IPollingDataAccess
    {
        void IncrementPollingCounters(string deviceId);

        void IncrementPollingConsumables(string deviceId);

        void IncrementPollingAlerts(string deviceId);
    }
}
