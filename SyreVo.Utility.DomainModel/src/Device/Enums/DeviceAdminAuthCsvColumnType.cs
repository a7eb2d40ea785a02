/*
 * Names the CSV columns for device admin credentials. Undefined is -1, so the default is
 * SerialNumber, 0.
 */
namespace SyreVo.Utility.DomainModel.Device.Enums
{
    public enum DeviceAdminAuthCsvColumnType
    {
        SerialNumber,
        Password,
        Undefined = -1
    }
}
