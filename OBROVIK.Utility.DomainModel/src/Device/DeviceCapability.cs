namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>What a device can do, as read from it.</summary>
    public class DeviceCapability
    {
        public bool IsColor { get; set; }
    }
}
