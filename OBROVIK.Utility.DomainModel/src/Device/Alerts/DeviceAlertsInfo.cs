using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.Device.Alerts
{
    /// <summary>The alerts a device reports now (one poll).</summary>
    public class DeviceAlertsInfo
    {
        public List<CurrentDeviceAlert> Alerts { get; set; } = new List<CurrentDeviceAlert>();
    }
}
