/*
 * Builds the device-list response for one request. The request fields and language are handed
 * straight to the data access layer. The counts from its result are copied across, and each device
 * it returns is mapped field by field into a response item. The single-point state is the one
 * value that is not copied: it is worked out for each device from the device's flag and from
 * whether the stone service reports itself running.
 */
using KDM.Service.Device.Filters.Abstract;
using KDM.Worker.DeviceSettings.Services.PropertiesInfo.Abstract;
using Microsoft.Extensions.Logging;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.DeviceList;
using SyreVo.Service.DeviceList.Services.Abstract;
using SyreVo.Service.DeviceList.ViewModels;
using SyreVo.Service.Gateway.Service.Abstract;
using SyreVo.Utility.DomainModel.DeviceList;
using SyreVo.Utility.DomainModel.DeviceList.Enums;
using OBROVIK.Utility.Ioc;
using System.Linq;

namespace SyreVo.Service.DeviceList.Services
{
    public class DeviceListService : IDeviceListService
    {
        private ILogger<DeviceListService> logger;
        private IDeviceListDataAccess deviceListDataAccess;
        private readonly IDeviceFilterService filterService;
        private readonly IDeviceSettingsDeviceInfoService settingService;
        private readonly IStoneService stoneService;

        public DeviceListService(IDeviceListDataAccess deviceListDataAccess, IDeviceSettingsDeviceInfoService settingService, IDeviceFilterService filterService, ILogger<DeviceListService> logger)
        {
            this.logger = logger;
            this.deviceListDataAccess = deviceListDataAccess;
            this.filterService = filterService;
            this.settingService = settingService;
            // The stone service is resolved from the global IoC container rather than injected
            // through the constructor, so it is looked up once, when this instance is built.
            this.stoneService = IoC.Instance().GetRequiredService<IStoneService>();
        }

        public DeviceListResponse GetDevices(GetDevicesRequest request, string lang)
        {
            // Arguments are passed in the order the data access method expects. Where defaults to
            // empty and OptionalColumns may be null when the client omits them, and neither is
            // checked here.
            var dataResult = this.deviceListDataAccess.GetDevices(request.PageNumber, request.SortColumn, request.IsAscSearchOrder,
                                                                    request.Where, request.DevicesPerPage, request.DeviceListType, lang,
                                                                    request.OptionalColumns,
                                                                    request.TimeZoneOffset);
            // Summary counts are copied unchanged. The item projection is materialized with
            // ToList, so ChooseSinglePointState runs once per device while the response is being
            // built.
            var response = new DeviceListResponse
            {
                AllDevices = dataResult.AllDevices,
                DevicesCount = dataResult.DevicesCount,
                OfflineRegisteredDordalix = dataResult.OfflineRegisteredDordalix,
                OfflineRegisteredOther = dataResult.OfflineRegisteredOther,
                OfflineReqistered = dataResult.OfflineReqistered,
                OnlineRegistered = dataResult.OnlineRegistered,
                OnlineRegisteredDordalix = dataResult.OnlineRegisteredDordalix,
                OnlineRegisteredOther = dataResult.OnlineRegisteredOther,
                Unregistered = dataResult.Unregistered,
                Devices = dataResult.Devices.Select(x => new DeviceListItemResponse
                {
                    DeviceId = x.DeviceId,
                    ConnectionStatus = x.ConnectionStatus,
                    ConnectionType = x.ConnectionType,
                    DeviceAgentVersion = x.DeviceAgentVersion,
                    GroupName = x.GroupName,
                    HostName = x.HostName,
                    IpAddress = x.IpAddress,
                    IsCompetitor = x.IsCompetitor,
                    IsLocalDeviceAgent = x.IsLocalDeviceAgent,
                    SinglePoint = ChooseSinglePointState(x),
                    ModelName = x.ModelName,
                    OptionalValues = x.OptionalValues,
                    RegistrationError = x.RegistrationError,
                    RegistrationStatus = x.RegistrationStatus,
                    RegistrationType = x.RegistrationType,
                    SerialNumber = x.SerialNumber,
                    VendorName = x.VendorName,
                    WsdConnection = x.WsdConnection
                }).ToList()
            };

            return response;
        }

        /// <summary>
        /// Maps a device to its single-point indicator. Devices without the flag get None. Flagged
        /// devices get GreenPoint when the stone service is running and GreyPoint otherwise. For
        /// example, IsSinglePoint true with StoneIsRunning false gives GreyPoint.
        /// </summary>
        private SinglePointState ChooseSinglePointState(DeviceListItemModel device)
        {
            if (!device.IsSinglePoint)
            {
                return SinglePointState.None;
            }
            else
            {
                // StoneIsRunning is read again for each flagged device, so items in one response
                // can differ if the state changes during mapping.
                if (!this.stoneService.StoneIsRunning)
                {
                    return SinglePointState.GreyPoint;
                }

                return SinglePointState.GreenPoint;
            }
        }
    }
}
