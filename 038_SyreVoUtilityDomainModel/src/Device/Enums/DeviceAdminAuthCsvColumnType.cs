namespace SyreVo.Utility.DomainModel.Device.Enums
{
    public enum DeviceAdminAuthCsvColumnType
    {
        SerialNumber,
        Password,
        DeviceIp = SerialNumber,
        ProxyType = Password,
    }
}
