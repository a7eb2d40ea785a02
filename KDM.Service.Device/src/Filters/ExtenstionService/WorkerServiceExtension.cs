using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using KDM.Service.Device.Filters.ExtenstionService.Abstract;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.Ioc;

namespace KDM.Service.Device.Filters.ExtenstionService
{
    /// <summary>Base of device worker services: the stored connection parameters of a device and its stored status.</summary>
    public abstract class WorkerServiceExtension : IWorkerServiceExtension
    {
        protected Task<DeviceAdaptorParams> GetAddaptorsParamsAsync(string deviceId)
        {
            return new DeviceAdaptorParamsProvider().GetAdaptorParamsAsync(deviceId);
        }

        /// <summary>Stores the status a device answered with; gives the stored status before and after.
        /// The offline reason has no column of its own: it is not stored.</summary>
        protected void UpdateDeviceStatus(string deviceId, DeviceStatus newStatus, out DeviceStatus newGwStatus, out DeviceStatus oldGwStatus, OfflineReason reason)
        {
            var dataAccess = IoC.Instance().Get<IDeviceDataAccess>();
            var statuses = dataAccess.GetDeviceStatuses(new List<string> { deviceId });
            oldGwStatus = statuses.Count > 0 ? statuses.First().Value : DeviceStatus.Unknown;
            dataAccess.UpdateDeviceStatus(deviceId, newStatus);
            newGwStatus = newStatus;
        }
    }
}
