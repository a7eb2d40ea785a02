// Stand-in for MpsMonitor.Mvl (not served on NuGet), written for SyreVo: what a scan found on the printer.
using System;
using System.Collections.Generic;
using MpsMonitor.Mvl.Common.Dtos;
using MpsMonitor.Mvl.Definition.IMVInternal;
using MpsMonitor.Mvl.Jalrovik.IMVPublicAsync;

namespace MpsMonitor.Mvl.Jalrovik.Dtos
{
    public class DiscoverAndScanPrinterResult : IDiscoverAndScanPrinterResult
    {
        public MVResult Result { get; set; }

        public DiscoverAndScanPrinter DiscoverAndScanPrinter { get; set; }
    }

    public class DiscoverAndScanPrinter
    {
        public DiscoverPrinter DiscoverPrinter { get; set; }

        public ScanPrinter ScanPrinter { get; set; }
    }

    public class DiscoverPrinter
    {
        public string Brand { get; set; }

        public string Model { get; set; }

        public string SerialNumber { get; set; }

        public string MacAddress { get; set; }

        public string IPAddress { get; set; }

        public string SystemName { get; set; }
    }

    public class ScanPrinter
    {
        public MVDevice Device { get; set; }

        public ExternalInformation ExternalInformation { get; set; }

        public IEnumerable<IMVConsumable> Consumables { get; set; }

        public IMVCounterSet CounterSet { get; set; }
    }

    public class ExternalInformation
    {
        public string DnsHostName { get; set; }
    }

    public class MVDevice
    {
        public string Location { get; set; }

        public string FirmwareVersion { get; set; }

        public bool? ColorCapable { get; set; }

        /// <summary>Installed memory in KB (hrMemorySize).</summary>
        public int? InstalledMemory { get; set; }

        public IMVDeviceStatus DeviceStatus { get; set; }
    }

    public class MVDeviceStatus : IMVDeviceStatus
    {
        public string DeviceStatus { get; set; }

        public string PrinterStatus { get; set; }

        public TimeSpan? SysUpTime { get; set; }

        public MVAlertEntry[] EntriesFull { get; set; }
    }

    /// <summary>One row of the printer's alert table (prtAlertTable), numbers as the Printer-MIB gives them.</summary>
    public class MVAlertEntry
    {
        public int? SeverityLevel { get; set; }

        public int? TrainingLevel { get; set; }

        public int? Group { get; set; }

        public int? GroupIndex { get; set; }

        public int? Location { get; set; }

        public int? Code { get; set; }

        public string Description { get; set; }
    }

    public interface IMVConsumable
    {
        /// <summary>Supply type as the Printer-MIB numbers it (prtMarkerSuppliesType: 3 toner, 4 waste toner, ...).</summary>
        int Type { get; }

        /// <summary>Percent left, or the Printer-MIB's negative marker (-2 unknown, -3 some left).</summary>
        int? Level { get; }

        string Description { get; }

        string Color { get; }
    }

    public class MVConsumable : IMVConsumable
    {
        public int Type { get; set; }

        public int? Level { get; set; }

        public string Description { get; set; }

        public string Color { get; set; }
    }
}
