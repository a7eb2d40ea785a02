namespace OBROVIK.Utility.DomainModel.Device
{
    public class DeviceBaseInfo
    {
        public string DeviceId { get; set; }

        public string HostName { get; set; }

        public DeviceToners Toners { get; set; }
    }
}
