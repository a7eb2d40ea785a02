/*
 * Holds fixed SQL count statements over the Device table, split by status and
 * registered_to_dordalix and then by registration_type; DeviceListDataAccess runs them to fill the
 * summary numbers of the device list.
 */
namespace SyreVo.DataAccess.Data.DeviceList
{
    internal class DeviceListHelper
    {
        internal const string DeviceCount = @"SELECT COUNT(*) FROM ""Device""";
        /// <summary>
        /// Offline counts take status equal to 12 and online counts take any other status. A row
        /// whose status is NULL matches neither, because a comparison with NULL is never true in
        /// SQL.
        /// </summary>
        internal const string SelectDeviceCountOfflineRegistered = @"SELECT COUNT(*) FROM ""Device"" WHERE ""status""=12 AND ""registered_to_dordalix""= 1";
        internal const string SelectDeviceCountOnlineRegistered = @"SELECT COUNT(*) FROM ""Device"" WHERE ""status""<>12 AND ""registered_to_dordalix""=1";
        /// <summary>
        /// This is the complement of the two counts above, which both require
        /// registered_to_dordalix = 1.
        /// </summary>
        internal const string SelectDeviceCountNotRegistered = @"SELECT COUNT(*) FROM ""Device"" WHERE ""registered_to_dordalix""=0";
        /// <summary>
        /// The Dordalix and Other variants split a registered group into registration_type 2, 3 or
        /// 4 versus any other value. For status 12 the two add up to
        /// SelectDeviceCountOfflineRegistered, except for rows with a NULL registration_type, which
        /// fall into neither.
        /// </summary>
        internal const string SelectDeviceCountOfflineRegisteredDordalix = @"SELECT COUNT(*) FROM ""Device"" WHERE ""status""=12 AND ""registered_to_dordalix""=1 AND (""registration_type""=2 OR ""registration_type""=3 OR ""registration_type""=4)";
        internal const string SelectDeviceCountOfflineRegisteredOther = @"SELECT COUNT(*) FROM ""Device"" WHERE ""status""=12 AND ""registered_to_dordalix""=1 AND ""registration_type""<>2 AND ""registration_type""<>3 AND ""registration_type""<>4";
        internal const string SelectDeviceCountOnlineRegisteredDordalix = @"SELECT COUNT(*) FROM ""Device"" WHERE ""status""<>12 AND ""registered_to_dordalix""=1 AND (""registration_type""=2 OR ""registration_type""=3 OR ""registration_type""=4)";
        internal const string SelectDeviceCountOnlineRegisteredOther = @"SELECT COUNT(*) FROM ""Device"" WHERE ""status""<>12 AND ""registered_to_dordalix""=1 AND ""registration_type""<>2 AND ""registration_type""<>3 AND ""registration_type""<>4";
    }
}
