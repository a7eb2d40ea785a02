/*
 * Wraps an MVPublicAsync client bound to one device IP address and uses it to discover and scan
 * that device over SNMP. CollectDeviceData turns the adaptor's SNMP parameters into a string-keyed
 * Hashtable of target settings and derives per-request and total timeouts. It fills an MPSDevice
 * with these values, then calls DiscoverAndScanPrinterAsync under a cancellation token that fires
 * when the total timeout runs out. Failures are logged in full and rethrown as a generic exception
 * that carries only a protected form of the IP address.
 */
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;
using Lextm.SharpSnmpLib;
using Microsoft.Extensions.Logging;
using MpsMonitor.Mvl.Common.Dtos;
using MpsMonitor.Mvl.Jalrovik;
using MpsMonitor.Mvl.Jalrovik.IMVPublicAsync;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;
using OBROVIK.Utility.Ioc;
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVo.AccessDevice.Competitor
{
    public class MpsMonitorAuditEngineWrapper
    {
        private readonly IMVPublicAsync mvPublic;

        /// <summary>
        /// CollectDeviceData reads this on every call, for both the target settings and the device.
        /// </summary>
        public string ipAddress;

        private ILogger<MpsMonitorAuditEngineWrapper> log => this.lazyLog.Value;

        /// <summary>
        /// Upper bound in seconds on the whole discovery, that is 30 minutes.
        /// </summary>
        private readonly int MAXIMUM_OPERATION_TIMEOUT = 1800;

        private readonly Lazy<ILogger<MpsMonitorAuditEngineWrapper>> lazyLog = IoC.Instance().GetLazy<ILogger<MpsMonitorAuditEngineWrapper>>();

        public MpsMonitorAuditEngineWrapper(string ip)
        {
            MVPublicConfig config = new MVPublicConfig();
            this.mvPublic = new MVPublicAsync(config);
            this.ipAddress = ip;
        }

        public ValueTask<IDiscoverAndScanPrinterResult> DiscoverAndScanPrinterAsync(IDevice device, CancellationToken ct = default(CancellationToken))
        {
            return this.mvPublic.DiscoverAndScanPrinterAsync(device, ct);
        }

        private Hashtable CommunicationSettingsToTargetInfo(string ipAddress, SnmpParams snmpParams)
        {
            if (snmpParams == null) throw new Exception("SnmpParams is null");
            Hashtable t = new Hashtable();
            // Values above 120 are taken as already in milliseconds, others as seconds: 5 becomes
            // 5000, while 3000 stays 3000.
            int timeOutInMillis = snmpParams.Timeout > 120 ? snmpParams.Timeout : (int)TimeSpan.FromSeconds(snmpParams.Timeout).TotalMilliseconds;
            t.Add("address", ipAddress);
            // Any protocol other than V1 or V2C is stored as V3.
            t.Add("snmp-version", snmpParams.Protocol == ProtocolVersion.V1 ? ProtocolVersion.V1 : (snmpParams.Protocol == ProtocolVersion.V2C ? ProtocolVersion.V2C : ProtocolVersion.V3));
            t.Add("snmp-timeout", timeOutInMillis);
            t.Add("snmp-retry", snmpParams.Retry);
            t.Add("snmp-readcomm", snmpParams.ReadCommunity);
            t.Add("snmp-writecomm", snmpParams.WriteCommunity);
            // Any level other than NoAuthNoPriv or AuthPriv is stored as AuthNoPriv.
            t.Add("snmp-v3-level", snmpParams.Level == SecLevel.NoAuthNoPriv ? SecLevel.NoAuthNoPriv : (snmpParams.Level == SecLevel.AuthPriv ? SecLevel.AuthPriv : SecLevel.AuthNoPriv));
            t.Add("snmp-v3-usr", snmpParams.User);
            t.Add("snmp-v3-pwd", snmpParams.Password);
            t.Add("snmp-v3-hash", snmpParams.Hash);
            t.Add("snmp-v3-encryption", snmpParams.Encryption);
            t.Add("snmp-v3-context", snmpParams.ContextName);
            return t;
        }

        public async Task<IDiscoverAndScanPrinterResult> CollectDeviceData(AdaptorParams adaptorParams)
        {
            // Null adaptor parameters, or null SNMP parameters inside them, raise a plain
            // Exception before any network work.
            if (adaptorParams == null) throw new Exception("AdaptorParams is null");
            Hashtable communicationSettings = this.CommunicationSettingsToTargetInfo(this.ipAddress, adaptorParams.AdaptorSnmpParams);
            // Timeout in seconds, using the same over-120-means-milliseconds rule and raised to at
            // least 15: 3000 gives 3 and then 15, 30 stays 30, and 5 gives 15.
            int timeOut = Math.Max(15, adaptorParams.AdaptorSnmpParams.Timeout > 120 ? adaptorParams.AdaptorSnmpParams.Timeout / 1000 : adaptorParams.AdaptorSnmpParams.Timeout);

            VersionCode versionCode = adaptorParams.AdaptorSnmpParams.Protocol == ProtocolVersion.V1
                ? VersionCode.V1
                : (
                    adaptorParams.AdaptorSnmpParams.Protocol == ProtocolVersion.V2C
                    ? VersionCode.V2
                    : VersionCode.V3
                );

            MPSDevice device = new MPSDevice
            {
                IpAddress = this.ipAddress
            };

            // The total budget is fifteen request timeouts, capped at MAXIMUM_OPERATION_TIMEOUT:
            // 30 s gives 450 s, while 200 s would give 3000 s and is capped at 1800.
            device.TotalOperationTimeOut = TimeSpan.FromSeconds(
                timeOut * 15 > this.MAXIMUM_OPERATION_TIMEOUT
                    ? this.MAXIMUM_OPERATION_TIMEOUT
                    : timeOut * 15
            );

            device.GetTimeOut = TimeSpan.FromSeconds(timeOut);
            device.WalkTimeOut = TimeSpan.FromSeconds(timeOut);
            device.VersionCode = versionCode;
            device.TargetInfo = communicationSettings;

            this.log.LogDebug("Start Competitor device log retrieval: " + device.IpAddress);
            // The token source cancels after TotalOperationTimeOut, ending a scan that runs past
            // the budget, and disposing it when the block exits releases its timer.
            using (CancellationTokenSource cts = new CancellationTokenSource(device.TotalOperationTimeOut))
            {
                try
                {
                    IDiscoverAndScanPrinterResult results = await this.DiscoverAndScanPrinterAsync(device, cts.Token);
                    return results;
                }
                catch (Exception e)
                {
                    this.log.LogError($"DiscoverAndScanPrinterAsync() exception: {e}");
                    // Callers get only the protected address, and the full exception text is left
                    // in the error log above.
                    throw new Exception("Device " + SensitiveValuesProtection.GetProtectedValue(device.IpAddress) + " cannot be discovered");
                }
            }
        }
    }
}
