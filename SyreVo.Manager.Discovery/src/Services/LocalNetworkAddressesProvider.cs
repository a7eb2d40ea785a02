/*
 * Finds hosts on the local network by sending SNMP probes to every IPv4 broadcast address and
 * every IPv6 multicast address, according to the flags in DiscoveryDetails. For each address, SNMP
 * v1/v2 and SNMPv3 probes are started as enabled, plus one local device agent probe per address
 * family. All the tasks run at once and are awaited together. Their result sets are then flattened
 * into Host targets with any IPv6 scope suffix removed. The agent broadcast method follows the
 * same path with a fixed community string and no version choice. Addresses found by more than one
 * probe appear more than once in the result.
 */
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;
using KDM.AccessDevice.DeviceController.Discoverer;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using OBROVIK.Utility.DomainModel.TaskManager;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Discovery;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace SyreVo.Manager.Discovery.Services
{
    internal class LocalNetworkAddressesProvider : ILocalNetworkAddressesProvider
    {
        private readonly Lazy<ILogger<LocalNetworkAddressesProvider>> lazyLog = IoC.Instance().GetLazy<ILogger<LocalNetworkAddressesProvider>>();

        /// <summary>
        /// 161 is the standard SNMP agent UDP port.
        /// </summary>
        private const int SnmpDevicesDiscoveryUdpPort = 161;
        /// <summary>
        /// Passed to every probe as its timeout in milliseconds.
        /// </summary>
        private const int TimeoutMs = 5000;

        private ILogger<LocalNetworkAddressesProvider> logger => lazyLog.Value;

        public async Task<List<OperationTarget>> GetLocalNetworkTargetsForDiscovering(DiscoveryDetails discoveryDetails)
        {
            List<Task<ISet<IPAddress>>> taskList = new List<Task<ISet<IPAddress>>>();

            // Every SNMPv3 probe in this call shares this one object, and each probe is also given
            // its target address separately.
            SnmpParams snmpParams = new SnmpParams("127.0.0.1")
            {
                Port = SnmpDevicesDiscoveryUdpPort,
                Timeout = TimeoutMs,
                Protocol = ProtocolVersion.SNMPV3,
                Level = discoveryDetails.DeviceConnectionParams.SnmpV3Authentycation
                      ? (discoveryDetails.DeviceConnectionParams.SnmpV3IsEncryption ? SecLevel.AuthPriv : SecLevel.AuthNopriv)
                      : SecLevel.NoAuthNoPriv,
                Hash = discoveryDetails.DeviceConnectionParams.SnmpV3AuthentycationMethod,
                Encryption = discoveryDetails.DeviceConnectionParams.SnmpV3EncryptionType,
                User = discoveryDetails.DeviceConnectionParams.SnmpV3UserName,
                Password = discoveryDetails.DeviceConnectionParams.SnmpV3Password,
                ContextName = discoveryDetails.DeviceConnectionParams.SnmpV3ContextName
            };

            if (discoveryDetails.ByLocalNetwork.UseIPv4)
            {
                foreach (var ipAddress in PrinterDiscoverer.BroadcastAddresses())
                {
                    logger.SecureLogInformation($"Local Network: Broadcast {ipAddress:secure}");
                    // v1/v2 and v3 are independent switches, so each address can get zero, one or
                    // two probes.
                    if (discoveryDetails.DeviceConnectionParams.IsUseSnmpv1v2)
                    {
                        taskList.Add(PrinterDiscoverer.DiscoverAllAsync(
                            ipAddress, SnmpDevicesDiscoveryUdpPort,
                            discoveryDetails.DeviceConnectionParams.ReadCommunity, TimeoutMs));
                    }

                    if (discoveryDetails.DeviceConnectionParams.IsUseSnmpv3)
                    {
                        taskList.Add(PrinterDiscovererSNMPv3.DiscoverAllAsync(ipAddress, snmpParams));
                    }
                }
                taskList.Add(PrinterDiscoverer.DiscoverLocalDeviceAgents(IPAddress.Broadcast, TimeoutMs));
            }

            if (discoveryDetails.ByLocalNetwork.UseIPv6)
            {
                foreach (var ipAddress in PrinterDiscoverer.MulticastIPv6Addresses())
                {
                    logger.SecureLogInformation($"Local Network: Multicast {ipAddress:secure}");
                    if (discoveryDetails.DeviceConnectionParams.IsUseSnmpv1v2)
                    {
                        taskList.Add(PrinterDiscoverer.DiscoverAllAsync(
                            ipAddress, SnmpDevicesDiscoveryUdpPort,
                            discoveryDetails.DeviceConnectionParams.ReadCommunity, TimeoutMs));
                    }

                    if (discoveryDetails.DeviceConnectionParams.IsUseSnmpv3)
                    {
                        taskList.Add(PrinterDiscovererSNMPv3.DiscoverAllAsync(ipAddress, snmpParams));
                    }
                }
                // ff02::2 is the IPv6 link-local all-routers multicast group.
                taskList.Add(PrinterDiscoverer.DiscoverLocalDeviceAgents(IPAddress.Parse("ff02::2"), TimeoutMs));
            }

            // If any probe faults, WhenAll rethrows and no targets are returned, not even those
            // from the probes that succeeded.
            await Task.WhenAll(taskList.ToArray());

            var discoveryTargets = new List<OperationTarget>();
            foreach (var task in taskList)
            {
                // Every task has already finished at this point, so this await only unwraps its
                // result.
                var addresses = await task;
                // A null or empty set adds nothing.
                if (addresses != null && addresses.Any())
                {
                    foreach (IPAddress ipAddress in addresses)
                    {
                        logger.SecureLogInformation($"Local Network - Found {ipAddress:secure}");
                        discoveryTargets.Add(new OperationTarget { Target = ConvertIpAddressToString(ipAddress), TargetType = TargetType.Host });
                    }
                }
            }
            return discoveryTargets;
        }

        public async Task<List<OperationTarget>> BroadcastZenviviaAgentHosts(DiscoveryDetails discoveryDetails)
        {
            var taskList = new List<Task<ISet<IPAddress>>>();
            if (discoveryDetails.ByLocalNetwork.UseIPv4)
            {
                foreach (var ipAddress in PrinterDiscoverer.BroadcastAddresses())
                {
                    logger.SecureLogInformation($"Local Network ZENVIVIA Agents: Broadcast {ipAddress:secure}");
                    // The community is always "public" here, and the connection params'
                    // ReadCommunity and SNMP version switches play no part.
                    taskList.Add(ZenviviaAgentDiscoverer.DiscoverAllZenviviaAsync(
                          ipAddress, SnmpDevicesDiscoveryUdpPort, "public", TimeoutMs));
                }
            }

            if (discoveryDetails.ByLocalNetwork.UseIPv6)
            {
                foreach (var ipAddress in PrinterDiscoverer.MulticastIPv6Addresses())
                {
                    logger.SecureLogInformation($"Local Network ZENVIVIA Agents: Multicast {ipAddress:secure}");
                    taskList.Add(ZenviviaAgentDiscoverer.DiscoverAllZenviviaAsync(
                          ipAddress, SnmpDevicesDiscoveryUdpPort, "public", TimeoutMs));
                }
            }

            await Task.WhenAll(taskList.ToArray());

            var discoveryTargets = new List<OperationTarget>();
            foreach (var task in taskList)
            {
                var addresses = await task;
                if (addresses != null && addresses.Any())
                {
                    foreach (IPAddress ipAddress in addresses)
                    {
                        logger.SecureLogInformation($"Local Network ZENVIVIA Agents - Found {ipAddress:secure}");
                        discoveryTargets.Add(new OperationTarget { Target = ConvertIpAddressToString(ipAddress), TargetType = TargetType.Host });
                    }
                }
            }

            return discoveryTargets;
        }

        /// <summary>
        /// IPAddress.ToString puts a zone index after '%' on scoped IPv6 addresses. Example:
        /// fe80::1%12 becomes fe80::1, while IPv4 text passes through unchanged.
        /// </summary>
        private string ConvertIpAddressToString(IPAddress ipAddress)
        {
            var ipLittleEndianString = ipAddress.ToString();
            var indexOfPercent = ipLittleEndianString.IndexOf('%');
            if (indexOfPercent >= 0)
            {
                ipLittleEndianString = ipLittleEndianString.Remove(indexOfPercent);
            }
            return ipLittleEndianString;
        }
    }
}
