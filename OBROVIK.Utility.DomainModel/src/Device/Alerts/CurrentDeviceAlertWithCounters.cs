/*
 * A current alert plus three counter totals, each of which stays null unless set.
 */
namespace OBROVIK.Utility.DomainModel.Device.Alerts
{
    public class CurrentDeviceAlertWithCounters : CurrentDeviceAlert
    {
        public long? LifeCountTotal { get; set; }

        public long? ColorLifeCountTotal { get; set; }

        public long? TotalTotal { get; set; }
    }
}
