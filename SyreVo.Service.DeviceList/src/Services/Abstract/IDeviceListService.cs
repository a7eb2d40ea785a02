/*
 * Contract for fetching a page of devices and their counts in a given language.
 */
using SyreVo.Service.DeviceList.ViewModels;
using SyreVo.Utility.DomainModel.DeviceList;

namespace SyreVo.Service.DeviceList.Services.Abstract
{
    public interface IDeviceListService
    {
        DeviceListResponse GetDevices(GetDevicesRequest request, string lang);
    }
}
