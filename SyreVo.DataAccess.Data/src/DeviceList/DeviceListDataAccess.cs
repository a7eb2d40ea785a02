/*
 * Builds one page of the device list together with a set of summary counts. GetDevicesQueryHelper
 * turns the paging, sorting, search, list-type, language, optional-column and time-zone inputs
 * into a page query, a count query and their parameter values for the configured database type,
 * and DeviceListConverter maps the returned rows. Eight fixed count statements then run on the
 * same controller, and none of them use the search or list-type inputs.
 */
using System;
using OBROVIK.DataAccess.DbController.Common;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.DeviceList;
using System.Collections.Generic;
using SyreVo.Utility.DomainModel.DeviceList.Enums;
using SyreVo.DataAccess.Data.QueryBuildHelper.Models;
using OBROVIK.DataAccess.DbController;
using System.Linq;
using SyreVo.DataAccess.Data.DeviceList;
using System.Data;
using SyreVo.DataAccess.Data.DeviceList.Converter;
using OBROVIK.DataAccess.DbController.Controller;
using SyreVo.DataAccess.Data.DeviceList.Helper;

namespace SyreVo.DataAccess.Data.DeviceList
{
    public class DeviceListDataAccess : BaseDataAccess, IDeviceListDataAccess
    {
        /// <summary>
        /// Runs ten statements in sequence on one controller, which is created from Settings and
        /// ConnectionString and disposed when the using block ends. The model is returned only if
        /// every statement succeeds, because an exception from the helper or any query leaves the
        /// method before the return.
        /// </summary>
        public DeviceListModel GetDevices(
                                            int pageNumber,
                                            SortColumn sortColumn,
                                            bool isAscSearchOrder,
                                            string searchValue,
                                            int devicesPerPage,
                                            DeviceListTypeEnum deviceListType,
                                            string lang,
                                            IReadOnlyCollection<OptionalColumn> optionalColumns,
                                            int timeZoneOffset
                                         )
        {
            var devicesModel = new DeviceListModel();
            using (var dbController = DatabaseFactory.CreateController(Settings, ConnectionString))
            {

                // The query text depends on Settings.DatabaseType, so the helper is built from the
                // same settings that were used to create the controller.
                GetDevicesQueryHelper queryHelper = new GetDevicesQueryHelper(Settings.DatabaseType);
                DeviceListQueries queries = queryHelper.CreateSelectDevicesQueryString(pageNumber,
                                                                                       devicesPerPage,
                                                                                       sortColumn,
                                                                                       isAscSearchOrder,
                                                                                       searchValue,
                                                                                       deviceListType,
                                                                                       lang,
                                                                                       optionalColumns,
                                                                                       timeZoneOffset);
                // Parameter values are turned into provider objects through dbController. The same
                // array is passed to both the page query and the count query, so both queries see
                // the same search and filter values.
                var parameters = queryHelper.GetDbParameters(dbController, queries.DbParameters).ToArray();
                // The converter receives optionalColumns and lang so that each mapped row can
                // carry the extra columns and language-dependent values that the page query
                // selected.
                devicesModel.Devices = dbController.Select(
                                                            queries.SelectQuery,
                                                            parameters,
                                                            dr => DeviceListConverter.DeviceList(dr, optionalColumns, lang));
                // DevicesCount comes from the helper's count query rather than from counting
                // Devices, and it is bound to the same parameters as the page query.
                devicesModel.DevicesCount = dbController.Select(queries.CoutQuery, parameters, DeviceListConverter.Count);
                // The remaining counts use fixed SQL with no parameters, so they describe the
                // whole Device table regardless of page, search, sort or list type.
                devicesModel.AllDevices = dbController.Select(DeviceListHelper.DeviceCount, DeviceListConverter.Count);
                devicesModel.Unregistered = dbController.Select(DeviceListHelper.SelectDeviceCountNotRegistered, DeviceListConverter.Count);
                devicesModel.OfflineReqistered = dbController.Select(DeviceListHelper.SelectDeviceCountOfflineRegistered, DeviceListConverter.Count);
                devicesModel.OnlineRegistered = dbController.Select(DeviceListHelper.SelectDeviceCountOnlineRegistered, DeviceListConverter.Count);
                devicesModel.OfflineRegisteredDordalix = dbController.Select(DeviceListHelper.SelectDeviceCountOfflineRegisteredDordalix, DeviceListConverter.Count);
                devicesModel.OfflineRegisteredOther = dbController.Select(DeviceListHelper.SelectDeviceCountOfflineRegisteredOther, DeviceListConverter.Count);
                devicesModel.OnlineRegisteredDordalix = dbController.Select(DeviceListHelper.SelectDeviceCountOnlineRegisteredDordalix, DeviceListConverter.Count);
                devicesModel.OnlineRegisteredOther = dbController.Select(DeviceListHelper.SelectDeviceCountOnlineRegisteredOther, DeviceListConverter.Count);
            }

            return devicesModel;
        }
    }
}
