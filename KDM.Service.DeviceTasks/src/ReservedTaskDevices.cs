using System;
using System.Threading.Tasks;
using KDM.Service.Device.Filters;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;

namespace KDM.Service
{
    /// <summary>
    /// Carries out a reserved task on each of its devices and records each device's outcome in the reserved task's device
    /// rows: completed, or failed for a device the gateway doesn't know or one the action fails on.
    /// </summary>
    internal static class ReservedTaskDevices
    {
        public static async Task RunAsync(string[] deviceIds, string reservedTaskId, Func<DeviceAdaptorParams, Task> action)
        {
            var dataAccess = IoC.Instance().Get<IReservedTaskDataAccess>();
            var logger = IoC.Instance().Get<ILoggerFactory>().CreateLogger(typeof(ReservedTaskDevices));
            foreach (string deviceId in deviceIds)
            {
                TaskStatusType status = TaskStatusType.FAILED;
                try
                {
                    DeviceAdaptorParams device = await new DeviceAdaptorParamsProvider().GetAdaptorParamsAsync(deviceId);
                    if (device == null)
                    {
                        logger.LogWarning($"Reserved task {reservedTaskId}: unknown device {deviceId}");
                    }
                    else
                    {
                        await action(device);
                        status = TaskStatusType.COMPLETED;
                    }
                }
                catch (Exception e)
                {
                    logger.LogError(e, $"Reserved task {reservedTaskId} failed on device {deviceId}");
                }
                dataAccess.UpdateDeviceStatus(reservedTaskId, deviceId, status);
            }
        }
    }
}
