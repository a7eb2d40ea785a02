using System;
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>A device that went offline: when and why (the gateway's deviceOffline.csv log).</summary>
    public class DeviceOfflineLog
    {
        public string DeviceId { get; set; }

        public DateTime OfflineTime { get; set; }

        public OfflineReason OfflineReason { get; set; }

        public string ModelName { get; set; }

        public string SerialNumber { get; set; }

        public string IpAddress { get; set; }

        public string HostName { get; set; }
    }
}
