/*
 * A device's id, host name, address, serial number, status and toners, as one summary.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class DeviceBaseInfo
    {
        public string DeviceId { get; set; }

        public string HostName { get; set; }

        public string IpAddress { get; set; }

        public string SerialNumber { get; set; }

        public OBROVIK.Utility.DomainModel.Device.Enums.DeviceStatus Status { get; set; }

        public DeviceToners Toners { get; set; }
    }
}
