using SyreVo.Utility.DomainModel.DeviceList;
using System.Collections.Generic;
using SyreVo.Utility.DomainModel.DeviceList.Enums;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Defines datbase access methods for device list operations.
    /// </summary>
    public interface IDeviceListDataAccess
    {
        /// <summary>
        /// Gets the devices paged and sorted by given sort column.
        /// </summary>
        /// <param name="pageNumber">Page to be fetched.</param>
        /// <param name="sortColumn">Column the statements should be sorted by.</param>
        /// <param name="isAscSearchOrder">True if sort order is ascending.</param>
        /// <param name="where">The filter (where) criteria for the device list.</param>
        /// <param name="devicesPerPage">The number of devices per page.</param>
        /// <param name="deviceListType">The type of device list to get.</param>
        /// <param name="lang">The device list language</param>
        /// <param name="optionalColumns">Optional columns to add in the device list fetch.</param>
        /// <param name="timeZoneOffset">The time zone offset.</param>
        DeviceListModel GetDevices(int pageNumber, SortColumn sortColumn, bool isAscSearchOrder, string where, int devicesPerPage,
            DeviceListTypeEnum deviceListType, string lang, IReadOnlyCollection<OptionalColumn> optionalColumns,
            int timeZoneOffset);
    }
}
