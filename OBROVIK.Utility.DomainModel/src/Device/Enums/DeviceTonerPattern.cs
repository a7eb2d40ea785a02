/*
 * Seven toner layouts numbered 0 to 6; SINGLE_K1 is 0, so an unset pattern reads as it.
 */
namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum DeviceTonerPattern
    {
        SINGLE_K1 = 0,
        SINGLE_CMYK1 = 1,
        DUAL_K1 = 2,
        DUAL_K2 = 3,
        DUAL_CMYK1 = 4,
        DUAL_CMYK2 = 5,
        DUAL_CMY1K2 = 6
    }
}
