/*
 * Adds a brand name to the fields inherited from DeviceBaseInfoLight.
 */
using OBROVIK.Utility.DomainModel.Device;

namespace SyreVo.Utility.DomainModel.Device {
    public class GwDeviceBaseInfo : DeviceBaseInfoLight {
        public string BrandName { get; set; }
    }
}
