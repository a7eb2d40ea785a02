/*
 * Keeps device-related table names as string constants, so that code can refer to a named member
 * instead of repeating a literal.
 */
namespace SyreVo.DataAccess.Data.DeviceList.Helper
{
    class DeviceListTableNames
    {
        public const string Device = "Device";
        public const string DeviceBaseInfo = "DeviceBaseInfo";
        public const string ConnectionParams = "DeviceConnectionParams";
        public const string PostingInformation = "PostingInformation";
        public const string RegistrationInformation = "PostingInformation";
    }
}
