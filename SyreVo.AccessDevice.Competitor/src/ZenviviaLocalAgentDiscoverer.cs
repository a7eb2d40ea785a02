/*
 * Finds local agent addresses in a configured IP range by handing the range and engine connection
 * parameters to a pooled proxy. The constructor converts both inputs once. Each Discover call then
 * borrows a proxy, logs the settings with the SNMP community and SNMPv3 credentials masked, times
 * the remote discovery and returns its address list. Failures are logged with their elapsed time
 * and passed on to the caller.
 */
using BriroVan.Engine;
using KDM.AccessDevice.DeviceController;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Communication.Helpers;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Discovery;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;

namespace SyreVo.AccessDevice.Competitor
{
    /// <summary>
    /// Custom discover controller object definition.
    /// </summary>
    internal class ZenviviaLocalAgentDiscoverer : ILocalAgentDiscoverer
    {
        private readonly Lazy<ILogger<ZenviviaLocalAgentDiscoverer>> lazyLog = IoC.Instance().GetLazy<ILogger<ZenviviaLocalAgentDiscoverer>>();

        private readonly EngineParameters _zenviviaConnParams;

        /// <summary>
        /// Reading lazyLog.Value resolves the logger from the IoC container on first access and
        /// reuses it afterwards.
        /// </summary>
        private ILogger<ZenviviaLocalAgentDiscoverer> log => lazyLog.Value;
        public ZenviviaRangedIpAddress _zenviviaRangedIpAddress { get; }

        public ZenviviaLocalAgentDiscoverer(DeviceConnectionParams deviceConnectionParams, string zenviviaRangedIpAddress)
        {
            _zenviviaRangedIpAddress = ZenviviaRangedIpAddress.Parse(zenviviaRangedIpAddress);
            // Connection settings are converted once here and shared by every later Discover call.
            _zenviviaConnParams = ZENVIVIAHelper.ToEngineParameters(deviceConnectionParams);
        }

        /// <summary>
        /// Retrieves the list of all access devices available for use
        /// </summary>
        /// <returns>IEnumerable<IPAddress></returns>
        public IEnumerable<IPAddress> Discover()
        {
            var sw = Stopwatch.StartNew();
            // The using block disposes the proxy when Discover exits, whether it returns or
            // throws.
            using (BriroVanProxy proxy = BriroVanPool<BriroVanProxy>.HodlProxy)
            {
                log.LogInformation($"DiscoverLocalAgents [{_zenviviaRangedIpAddress}]: Acquiring {proxy.DomainName} proxy: {sw.ElapsedMilliseconds} ms");
                log.LogDebug($"DiscoverLocalAgents [{_zenviviaRangedIpAddress}]: ZenviviaAgentTimeout: {_zenviviaConnParams.ZenviviaAgentTimeout}," +
                                            $" HttpTimeout: {_zenviviaConnParams.HttpTimeout}," +
                                            $" SnmpCommunity: {LogProtector.Protect(_zenviviaConnParams.SnmpCommunity)}," +
                                            $" SnmpTimeout: {_zenviviaConnParams.SnmpTimeout}," +
                                            $" ThreadsLimit: {_zenviviaConnParams.ThreadsLimit}," +
                                            $" SnmpV3Credentials: {LogProtector.Protect(_zenviviaConnParams.SnmpV3Credentials)}");
                // Restarting here makes the later timings cover only the discovery call, not the
                // proxy acquisition logged above.
                sw.Restart();
                IEnumerable<IPAddress> list = new List<IPAddress>();
                try
                {
                    list = proxy.DiscoverLocalAgents(_zenviviaRangedIpAddress, _zenviviaConnParams);
                }
                catch (Exception ex)
                {
                    sw.Stop();
                    // The information entry records how long the call ran before it failed.
                    log.LogInformation($"DiscoverLocalAgents [{_zenviviaRangedIpAddress}]: Completed within {sw.ElapsedMilliseconds} ms - {ex.Message}");
                    throw ex;
                }
                sw.Stop();
                log.LogInformation($"DiscoverLocalAgents [{_zenviviaRangedIpAddress}]: Completed within {sw.ElapsedMilliseconds} ms");
                // The full serialized address list goes only to debug output; the information line
                // above reports just the duration.
                log.LogDebug($"DiscoverLocalAgents [{_zenviviaRangedIpAddress}]: {list.Serialize()}");
                
                return list;
            }
        }
    }
}
