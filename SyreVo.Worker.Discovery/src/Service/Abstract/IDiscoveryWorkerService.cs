/*
 * Defines the discovery backend that the worker controller calls: first resolve a target string to
 * an IPAddress, then discover devices at that address.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.Discovery;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Discovery;
using OBROVIK.Worker.Base.Models;

namespace SyreVo.Worker.Discovery.Service.Abstract
{
    public interface IDiscoveryWorkerService
    {
        /// <summary>
        /// Returns the status, the job result and the discovered device ids; the progress callback
        /// may be omitted.
        /// </summary>
        Task<(OperationStatusInfo statusInfo, DiscoveryJobResult result, List<string> DeviceIds)> DiscoverByAddressAsync(IPAddress ipAddress, DiscoveryDetails discoveryDetails, Func<OperationProgressDetails, Task> operationProgressUpdateCallback = null);
        /// <summary>
        /// The controller treats a null return as an address that cannot be resolved.
        /// </summary>
        Task<IPAddress> EnsureIPAddressAsync(string address);
    }
}
