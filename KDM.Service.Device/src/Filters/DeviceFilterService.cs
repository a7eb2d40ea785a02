/*
 * Judges a device from stored data only, without contacting it: first whether adaptor parameters
 * exist, then the stored status. The sub-operation type is not consulted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using KDM.Service.Device.Filters.Abstract;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Models;

namespace KDM.Service.Device.Filters
{
    /// <summary>A device takes part in device-settings operations when it is stored and not offline.</summary>
    [ImplementationOf(typeof(IDeviceFilterService))]
    public class DeviceFilterService : IDeviceFilterService
    {
        public Task<DeviceFilterResult> ValidateDevicesForDsAsync(string deviceId, SubOperationType subOperationType)
        {
            var dataAccess = IoC.Instance().Get<IDeviceDataAccess>();
            if (dataAccess.GetDeviceAdaptorParams(deviceId) == null)
            {
                return Task.FromResult(new DeviceFilterResult { Status = OperationExecutionStatus.Failed, StatusInfo = OperationStatusInfo.DeviceParamsNotFound });
            }
            // Takes the value of the first entry returned for this id; with no stored entry,
            // FirstOrDefault gives the enum's default value, which passes unless that default is
            // Offline or NotConnected.
            var status = dataAccess.GetDeviceStatuses(new List<string> { deviceId }).Select(x => x.Value).FirstOrDefault();
            // Offline and NotConnected both count as unreachable; every other status, Unknown
            // included, succeeds.
            if (status == DeviceStatus.Offline || status == DeviceStatus.NotConnected)
            {
                return Task.FromResult(new DeviceFilterResult { Status = OperationExecutionStatus.Failed, StatusInfo = OperationStatusInfo.DeviceUnreachable });
            }
            return Task.FromResult(new DeviceFilterResult { Status = OperationExecutionStatus.Success, StatusInfo = OperationStatusInfo.Ok });
        }
    }
}
