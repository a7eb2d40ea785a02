/*
 * A device's id, address, model names, serial number and description, plus whether it is a local
 * device agent.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class DeviceBaseInfoLight
    {
        public string DeviceId { get; set; }

        public string IpAddress { get; set; }

        public string ModelName { get; set; }

        public string BaseModelName { get; set; }

        public string SerialNumber { get; set; }

        public string Description { get; set; }

        public bool IsLocalDeviceAgent { get; set; }
    }
}
