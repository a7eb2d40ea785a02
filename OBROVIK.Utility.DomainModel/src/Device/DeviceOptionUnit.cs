using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>An input, output or scanner option unit of a device.</summary>
    public class DeviceOptionUnit
    {
        public string Name { get; set; }

        public string Category { get; set; }

        public int? MaxCapacity { get; set; }

        public OptionUnitType Type { get; set; }
    }
}
