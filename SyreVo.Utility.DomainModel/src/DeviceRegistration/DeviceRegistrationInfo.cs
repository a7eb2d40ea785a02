/*
 * Holds the group, brand and connection type for one device, keyed by its ID; the alias shortens
 * the OBROVIK enum namespace.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIKEnums = OBROVIK.Utility.DomainModel.Device.Enums;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public class DeviceRegistrationInfo
    {
        public string DeviceId { get; set; }
        public string GroupName { get; set; }
        public string BrandName { get; set; }
        public OBROVIKEnums.ConnectionType ConnectionType { get; set; }
    }
}
