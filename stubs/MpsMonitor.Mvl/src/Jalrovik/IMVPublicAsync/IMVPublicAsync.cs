// Stand-in for MpsMonitor.Mvl (not served on NuGet), written for SyreVo: the public asynchronous entry point
// and the device / result contracts that SyreVo.AccessDevice.Competitor uses.
using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;
using Lextm.SharpSnmpLib;
using MpsMonitor.Mvl.Common.Dtos;
using MpsMonitor.Mvl.Jalrovik.Dtos;

namespace MpsMonitor.Mvl.Jalrovik.IMVPublicAsync
{
    public interface IMVPublicAsync
    {
        ValueTask<IDiscoverAndScanPrinterResult> DiscoverAndScanPrinterAsync(IDevice device, CancellationToken ct = default(CancellationToken));
    }

    public interface IDevice
    {
        string IpAddress { get; }

        TimeSpan TotalOperationTimeOut { get; }

        TimeSpan GetTimeOut { get; }

        TimeSpan WalkTimeOut { get; }

        VersionCode VersionCode { get; }

        /// <summary>Keys address, snmp-version, snmp-timeout, snmp-retry, snmp-readcomm, snmp-writecomm, snmp-v3-*.</summary>
        Hashtable TargetInfo { get; }
    }

    public interface IDiscoverAndScanPrinterResult
    {
        MVResult Result { get; }

        DiscoverAndScanPrinter DiscoverAndScanPrinter { get; }
    }

    public interface IMVDeviceStatus
    {
        string DeviceStatus { get; }

        string PrinterStatus { get; }

        TimeSpan? SysUpTime { get; }

        MVAlertEntry[] EntriesFull { get; }
    }
}
