/*
 * Pairs a default unit type with a serial number, held as items of the DefaultUnits lists.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public class DefaultUnit
    {
        public DefaultUnitType DefaultUnitType { get; set; }

        public string SerialNumber { get; set; }
    }
}
