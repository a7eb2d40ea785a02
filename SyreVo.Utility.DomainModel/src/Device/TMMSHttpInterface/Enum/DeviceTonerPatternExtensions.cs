/*
 * Maps a device toner pattern to the toner install pattern of the same name, one case per listed
 * value, and uses the device's color flag only for values not listed.
 */
using OBROVIK.Utility.DomainModel.Device.Enums;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public static class DeviceTonerPatternExtensions
    {
        public static TonerInstallPattern GetTonerInstallPattern(this DeviceTonerPattern tonerPattern, bool isColorDevice)
        {
            switch (tonerPattern)
            {
                case DeviceTonerPattern.SINGLE_K1:
                    return TonerInstallPattern.SINGLE_K1;
                case DeviceTonerPattern.SINGLE_CMYK1:
                    return TonerInstallPattern.SINGLE_CMYK1;

                case DeviceTonerPattern.DUAL_K1:
                    return TonerInstallPattern.DUAL_K1;
                case DeviceTonerPattern.DUAL_K2:
                    return TonerInstallPattern.DUAL_K2;

                case DeviceTonerPattern.DUAL_CMYK1:
                    return TonerInstallPattern.DUAL_CMYK1;
                case DeviceTonerPattern.DUAL_CMYK2:
                    return TonerInstallPattern.DUAL_CMYK2;

                case DeviceTonerPattern.DUAL_CMY1K2:
                    return TonerInstallPattern.DUAL_CMY1K2;
                // Any pattern not listed, including an undefined enum value, gives a single-set
                // layout: SINGLE_CMYK1 when isColorDevice is true, otherwise SINGLE_K1.
                default:
                    return isColorDevice
                        ? TonerInstallPattern.SINGLE_CMYK1
                        : TonerInstallPattern.SINGLE_K1;
            }
        }
    }
}
