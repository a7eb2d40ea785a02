using OBROVIK.Utility.DomainModel.Device.Enums;

namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>Whether a device prints in color and how its toner containers are installed.</summary>
    public class DeviceTonerStatus
    {
        public bool? IsColor { get; set; }

        public DeviceTonerPattern TonerPattern { get; set; }
    }
}
