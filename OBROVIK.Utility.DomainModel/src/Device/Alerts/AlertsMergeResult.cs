using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.Device.Alerts
{
    /// <summary>Outcome of merging newly detected alerts into a device's current alerts.</summary>
    public class AlertsMergeResult
    {
        public IEnumerable<CurrentDeviceAlert> NewCurrentAlerts { get; set; }

        public IEnumerable<CurrentDeviceAlert> FromCurrentToCompletedAlerts { get; set; }
    }
}
