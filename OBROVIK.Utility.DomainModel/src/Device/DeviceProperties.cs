namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>A stored device: its base information (with its status) and its capabilities.</summary>
    public class DeviceProperties
    {
        public DeviceBaseInfo BaseInfo { get; set; }

        public DeviceCapability Capability { get; set; }
    }
}
