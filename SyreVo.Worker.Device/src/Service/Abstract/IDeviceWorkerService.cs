/*
 * Contract for the device operations the worker controller delegates to. The async methods report
 * progress as integers through the supplied Func<int, Task> and return the operation's execution
 * result.
 */
using KDM.Service.Device.Filters.ExtenstionService.Abstract;
using OBROVIK.Worker.Base.Models;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using System;
using System.Threading.Tasks;

namespace SyreVo.Worker.Device.Service.Abstract
{
    public interface IDeviceWorkerService : IWorkerServiceExtension
    {
        Task<OperationExecutionResult> UpdateCommunicationSettingsAsync(UpdateCommunnicationSettingsModel settings, Func<int, Task> updateOperationProgress);

        Task<OperationExecutionResult> HandleTonerLevelChangedEventAsync(string deviceId, Func<int, Task> updateOperationProgress);

        /// <summary>
        /// Synchronous and, unlike the other members, takes no progress callback and returns no
        /// result.
        /// </summary>
        void UpdateProxySettings(string deviceid, ProxySettings proxySettings);

        Task<OperationExecutionResult> RefreshDeviceListDataAsync(string deviceId, Func<int, Task> updateOperationProgress);
    }
}
