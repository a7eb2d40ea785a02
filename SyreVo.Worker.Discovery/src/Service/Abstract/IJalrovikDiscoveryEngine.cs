/*
 * Declares a discovery engine's contract: fetch device data for one IP address, and check whether
 * that address answers SNMP, both using the same connection parameters.
 */
using OBROVIK.Utility.DomainModel.Device;
using SyreVo.Worker.Discovery.Service.Models;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace SyreVo.Worker.Discovery.Service.Abstract
{
    public interface IJalrovikDiscoveryEngine
    {
        /// <summary>
        /// Returns a tuple of the found devices, the discovery target and an engine name string.
        /// </summary>
        Task<(List<DiscoveredDeviceInfo> Devices, DiscoveryTarget DiscoveryTarget, string DiscoveryEngine)> GetInitialDeviceDataAsync(IPAddress ipAddress, DeviceConnectionParams connectionParams, IReadOnlyCollection<string> deletedDeviceIds);
        Task<bool> CheckSnmpResponceAsync(IPAddress ipAddress, DeviceConnectionParams connectionParams);
    }
}
