/*
 * Serves printer properties, status, counters and consumable data for one network device, all read
 * from a single cached result of the MPS monitor audit engine wrapper. The constructor parses the
 * IP address from the adaptor parameters and builds a lazy task; the first read of that task runs
 * the collection, and later reads reuse the same task until ClearCache replaces it.
 * GetPropertyAsync, the status methods and the consumable helpers block on that task's Result,
 * check the chain of result objects for nulls and a success code, and throw ArgumentException when
 * it is incomplete. The nested TonerKind type matches consumables to toner kinds by supply type
 * and colour pattern, and the counter helpers compare polled counters with counters read from the
 * database.
 */
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using MpsMonitor.Mvl.Jalrovik;
using OBROVIK.Utility.DomainModel.Device.Enums;
using System;
using OBROVIK.Utility.Ioc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using OBROVIK.Utility.Common.DistinguishableLogging;
using MpsMonitor.Mvl.Jalrovik.Dtos;
using MpsMonitor.Mvl.Definition.IMVInternal;
using System.Text.RegularExpressions;
using OBROVIK.DataAccess.Data.Device;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.Consumables.IPP;
using OBROVIK.Utility.DomainModel.Consumables.TMMSHttpInterface;
using OBROVIK.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum;
using MpsMonitor.Mvl.Jalrovik.IMVPublicAsync;
using SyreVo.AccessDevice.Competitor.Enums;
using OBROVIK.Utility.DomainModel.Device.Alerts.Enum;

namespace SyreVo.AccessDevice.Competitor
{
    /// <summary>
    /// Adapts the audit engine's discovery and scan result to both controller interfaces. Only
    /// reads are supported; every set method throws NotSupportedException.
    /// </summary>
    public class MpsDeviceController : KDM.AccessDevice.DeviceController.IDeviceController, IMpsDeviceController
    {
        /// <summary>
        /// The logger is resolved from the IoC container on first use rather than at construction,
        /// and it logs under the CompetitorDeviceController category, not this class's own.
        /// </summary>
        private readonly Lazy<ILogger<CompetitorDeviceController>> lazyLog = IoC.Instance().GetLazy<ILogger<CompetitorDeviceController>>();
        private ILogger<CompetitorDeviceController> log => lazyLog.Value;

        /// <summary>
        /// Fixed capacity given to every GeneralConsumable built in GetGeneralConsumables, whatever
        /// the device reports.
        /// </summary>
        private readonly int GENERAL_CONSUMABLE_MAX_CAPACITY = 100;

        /// <summary>
        /// Copy of the parsed address kept for the secure log lines written during collection.
        /// </summary>
        private readonly IPAddress _ip;

        /// <summary>
        /// Holder for the single collection task; SetLazyMpsDevice replaces the whole Lazy so that
        /// the next read starts a fresh collection.
        /// </summary>
        private Lazy<Task<IDiscoverAndScanPrinterResult>> _mpsDeviceLazy;
        
        /// <summary>
        /// Each read goes through Lazy.Value, so the first read starts CollectDeviceData and every
        /// later read returns the same Task object, finished or still running.
        /// </summary>
        private Task<IDiscoverAndScanPrinterResult> _mpsDevice => _mpsDeviceLazy.Value;

        public string IpAddress { get; }

        /// <summary>
        /// Wrapper bound to this device's IP string; it performs the actual data collection for
        /// each new lazy task.
        /// </summary>
        private MpsMonitorAuditEngineWrapper mpsMonitorAuditEngineWrapper;
        /// <summary>
        /// Kept so every collection, including those after ClearCache, passes the same adaptor
        /// parameters to the wrapper.
        /// </summary>
        private AdaptorParams adaptorParams;
        /// <summary>
        /// Target of the IPAddress.TryParse out parameter in the constructor; _ip and IpAddress are
        /// both taken from it.
        /// </summary>
        private IPAddress ip;

        /// <summary>
        /// Parses the SNMP address, stores the parameters, creates the wrapper and prepares the
        /// lazy collection. No device traffic happens here; collection starts on the first read of
        /// _mpsDevice.
        /// </summary>
        public MpsDeviceController(AdaptorParams adaptorParams)
        {
            // Throws only when parameters and SNMP parameters are present and the address string
            // does not parse as an IPv4 or IPv6 address.
            if (adaptorParams != null && adaptorParams.AdaptorSnmpParams != null && !IPAddress.TryParse(adaptorParams.AdaptorSnmpParams.Address, out ip))
            {
                throw new ArgumentException("IP address not set");
            }

            _ip = ip;

            // IpAddress is the normalised text form of the parsed address, so a string with odd
            // formatting is rewritten by IPAddress.ToString before it reaches the wrapper.
            IpAddress = ip.ToString();

            this.adaptorParams = adaptorParams;

            mpsMonitorAuditEngineWrapper = new MpsMonitorAuditEngineWrapper(IpAddress);
            
            // Must run last, after the wrapper and adaptorParams are set, because the lambda
            // captures them and uses them on first access.
            SetLazyMpsDevice();
        }

        /// <summary>
        /// Drops the cached result by installing a new lazy task; a task already handed to a caller
        /// keeps running and keeps its own result.
        /// </summary>
        public void ClearCache()
        {
            SetLazyMpsDevice();
        }

        /// <summary>
        /// Builds the Lazy around an async lambda. With the single-argument Lazy constructor the
        /// default thread-safety mode lets only one thread run the factory, so concurrent first
        /// readers share one collection task.
        /// </summary>
        private void SetLazyMpsDevice()
        {
            _mpsDeviceLazy = new Lazy<Task<IDiscoverAndScanPrinterResult>>(async () =>
            {
                // The first log line marks the start with an elapsed time near zero; Restart then
                // makes the second line measure only the CollectDeviceData await.
                var sw = System.Diagnostics.Stopwatch.StartNew();
                this.log.SecureLogInformation($"CollectDeviceData: {_ip:secure}: {sw.ElapsedMilliseconds} ms");
                sw.Restart();
                var result = await mpsMonitorAuditEngineWrapper.CollectDeviceData(adaptorParams);
                sw.Stop();
                this.log.SecureLogInformation($"CollectDeviceData: {_ip:secure}: Completed within {sw.ElapsedMilliseconds} ms");
                // When the engine returned a result object, its result code and the discovered
                // printer, consumables and counter set are serialised into the log. Nothing is
                // logged when the result is null.
                if (result != null && result.Result != null) 
                {
                    this.log.SecureLogError($"CollectDeviceData: {_ip:secure}: NON-error. Diagnostic result Result code: {result.Result.Error}");
                    if (result.DiscoverAndScanPrinter != null)
                    {
                        this.log.SecureLogError($"DiscoverPrinter: {JsonSerializer.Serialize(result.DiscoverAndScanPrinter.DiscoverPrinter):hidden}");
                        if (result.DiscoverAndScanPrinter.ScanPrinter != null)
                        {
                            this.log.SecureLogError($"Consumables: {JsonSerializer.Serialize(result.DiscoverAndScanPrinter.ScanPrinter.Consumables):hidden}");
                            this.log.SecureLogError($"CounterSet: {JsonSerializer.Serialize(result.DiscoverAndScanPrinter.ScanPrinter.CounterSet):hidden}");
                        }
                    }
                }

                // A null result is cached as is; the callers' null checks turn it into an
                // ArgumentException on every read until ClearCache.
                return result;
            });
        }

        /// <summary>
        /// Returns the device status converted by MPSHelper.ToDeviceStatus. The method has no
        /// await, so it runs synchronously and blocks on the collection task through Result.
        /// </summary>
        public async Task<DeviceStatus> GetDeviceStatusAsync()
        {
            // The same guard chain appears in most readers: a missing task, result, result code,
            // scan data or device object, or any error code other than Success, all end in the
            // same ArgumentException.
            if (_mpsDevice == null ||
                _mpsDevice.Result == null ||
                _mpsDevice.Result.Result == null ||
                _mpsDevice.Result.Result.Error != MpsMonitor.Mvl.Common.Dtos.MVResultError.Success ||
                _mpsDevice.Result.DiscoverAndScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device == null)
            {
                throw new ArgumentException("Failed to retrieve MPS Device information.");
            }

            return MPSHelper.ToDeviceStatus(_mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device.DeviceStatus);
        }

        /// <summary>
        /// Explicit implementation for IMpsDeviceController, so it is reachable only through that
        /// interface. It applies the same guard as GetDeviceStatusAsync and converts with
        /// MPSHelper.ToMpsDeviceStatus.
        /// </summary>
        MpsDeviceStatus KDM.AccessDevice.DeviceController.IMpsDeviceController.GetMpsDeviceStatus()
        {
            if (_mpsDevice == null ||
                _mpsDevice.Result == null ||
                _mpsDevice.Result.Result == null ||
                _mpsDevice.Result.Result.Error != MpsMonitor.Mvl.Common.Dtos.MVResultError.Success ||
                _mpsDevice.Result.DiscoverAndScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device == null)
            {
                throw new ArgumentException("Failed to retrieve MPS Device information.");
            }

            return MPSHelper.ToMpsDeviceStatus(_mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device.DeviceStatus);
        }

        /// <summary>
        /// The IDeviceController member has the same name but a nullable return type; the cast is
        /// needed to reach the other explicit implementation, and its non-null value is widened to
        /// the nullable type.
        /// </summary>
        MpsDeviceStatus? KDM.AccessDevice.DeviceController.IDeviceController.GetMpsDeviceStatus()
        {
            return ((KDM.AccessDevice.DeviceController.IMpsDeviceController)this).GetMpsDeviceStatus();
        }

        /// <summary>
        /// Returns null when any link from the task to the counter set is null, true when at least
        /// one public property of the counter set's runtime type holds a non-null value, and false
        /// when all of them are null.
        /// </summary>
        public bool? MpsCountersPolledSuccessfuly()
        {
            log.LogDebug("MpsCountersPolledSuccessfuly");
            // Reflection reads properties of the concrete runtime type, so properties added by
            // later counter set versions are included in the check.
            var properties = _mpsDevice?.Result?.DiscoverAndScanPrinter?.ScanPrinter?.CounterSet?.GetType().GetProperties();

            return properties?.Any(p => p.GetValue(_mpsDevice?.Result?.DiscoverAndScanPrinter?.ScanPrinter?.CounterSet) != null);
        }

        /// <summary>
        /// Same reflection test as MpsCountersPolledSuccessfuly, applied to the consumables object
        /// instead of the counter set.
        /// </summary>
        public bool? MpsConsumablesPolledSuccessfuly()
        {
            log.LogDebug("MpsConsumablesPolledSuccessfuly");
            var properties = _mpsDevice?.Result?.DiscoverAndScanPrinter?.ScanPrinter?.Consumables?.GetType().GetProperties();

            return properties?.Any(p => p.GetValue(_mpsDevice?.Result?.DiscoverAndScanPrinter?.ScanPrinter?.Consumables) != null);
        }

        /// <summary>
        /// Convenience overload that forwards with no additional parameters.
        /// </summary>
        public Task<object> GetPropertyAsync(int devProperty)
        {
            return GetPropertyAsync(devProperty, null);
        }

        /// <summary>
        /// Maps a DPROP property id to a value taken from the cached discovery and scan data.
        /// Simple cases return one field; some return ArrayList groups, and ids with no case throw
        /// PropertyNotSupportedException.
        /// </summary>
        public async Task<object> GetPropertyAsync(int devProperty, Hashtable additionalParams)
        {
            // This guard checks DiscoverPrinter but not ScanPrinter.Device or CounterSet, so the
            // device and counter cases rely on those objects being present.
            if (_mpsDevice == null ||
                _mpsDevice.Result == null ||
                _mpsDevice.Result.Result == null ||
                _mpsDevice.Result.Result.Error != MpsMonitor.Mvl.Common.Dtos.MVResultError.Success ||
                _mpsDevice.Result.DiscoverAndScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.DiscoverPrinter == null)
            {
                throw new ArgumentException("Failed to retrieve MPS Device information.");
            }

            var discoverPrinter = _mpsDevice.Result.DiscoverAndScanPrinter.DiscoverPrinter;
            var scanPrinter = _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter;

            switch (devProperty)
            {
                // Manufacturer and vendor name both return the discovered brand string.
                case DPROP.KDMPGetDeviceManufacturer:
                case DPROP.KDMPGetDeviceVendorName:
                    return discoverPrinter.Brand;

                case DPROP.KDMPGetDeviceModelName:
                case DPROP.KDMPGetDeviceModelName2:
                    return discoverPrinter.Model;

                // Serial number falls back in order: trimmed serial, then the MAC address with
                // separators removed, then a fixed placeholder. For example, a blank serial with
                // MAC 00:1A:2B:3C:4D:5E returns 001A2B3C4D5E.
                case DPROP.KDMPGetDeviceSerialNumber:
                    if (!string.IsNullOrWhiteSpace(discoverPrinter.SerialNumber))
                        return discoverPrinter.SerialNumber.Trim();
                    else if (!string.IsNullOrWhiteSpace((discoverPrinter.MacAddress)))
                        return discoverPrinter.MacAddress.Replace(":", "").Replace("-", "").Trim();
                    else
                        return "XXXXXXXX";

                case DPROP.KDMPGetDeviceMACAddress:
                    return discoverPrinter.MacAddress;

                case DPROP.KDMPGetDeviceIPAddress:
                    return discoverPrinter.IPAddress;

                case DPROP.KDMPGetDeviceDNSHostName:
                    return scanPrinter.ExternalInformation?.DnsHostName;

                case DPROP.KDMPGetDeviceLocation:
                    return scanPrinter.Device.Location;

                case DPROP.KDMPGetDeviceName:
                    return discoverPrinter.SystemName;

                case DPROP.KDMPGetDeviceFirmwareVersion:
                    return scanPrinter.Device.FirmwareVersion;

                // Requires ColorCapable to carry a value; reading Value on an empty nullable
                // throws InvalidOperationException.
                case DPROP.KDMPGetDeviceType:
                    return scanPrinter.Device.ColorCapable.Value ? "Color" : "Monochrome";

                case DPROP.KDMPGetMemoryInfo:
                    return scanPrinter.Device.InstalledMemory;

                case DPROP.KDMPGetCurrentDeviceStatus:
                    return scanPrinter.Device.DeviceStatus;

                // Colour devices list five names in the order cyan, magenta, yellow, black, waste;
                // monochrome devices list black and waste. Each name is the description of the
                // matching consumable, or null when GetSupply finds none.
                case DPROP.KDMPGetNamesOfSupportedTonerKinds:
                    {
                        var res = scanPrinter.Device.ColorCapable.Value ?
                            new ArrayList { GetName(TonerKind.Cyan), GetName(TonerKind.Magenta), GetName(TonerKind.Yellow), GetName(TonerKind.Black), GetName(TonerKind.Waste) } :
                            new ArrayList { GetName(TonerKind.Black), GetName(TonerKind.Waste) };
                        return res;
                    }
                // Builds levels in the same order as the names case so the two lists line up by
                // index. Each element is a two-item int? array produced by GetLevel.
                case DPROP.KDMPGetLevelsOfSupportedTonerKinds:
                    {
                        var res = scanPrinter.Device.ColorCapable.Value ?
                            new ArrayList { GetLevel(TonerKind.Cyan, discoverPrinter.Brand), GetLevel(TonerKind.Magenta, discoverPrinter.Brand), GetLevel(TonerKind.Yellow, discoverPrinter.Brand), GetLevel(TonerKind.Black, discoverPrinter.Brand), GetLevel(TonerKind.Waste, discoverPrinter.Brand) } :
                            new ArrayList { GetLevel(TonerKind.Black, discoverPrinter.Brand), GetLevel(TonerKind.Waste, discoverPrinter.Brand) };
                        return res;
                    }
                // Converts uptime to hundredths of a second. For example, an uptime of 90 seconds
                // is 90000 ms, which gives 9000.
                case DPROP.KDMPGetSysUpTime:
                    int ticks = (int)(scanPrinter.Device.DeviceStatus.SysUpTime.Value.TotalMilliseconds / 10.0);
                    return ticks;

                // Each alert becomes a seven-item ArrayList in a fixed order: severity, training
                // level, group, group index, location, code and description. An empty EntriesFull
                // array yields an empty list.
                case DPROP.KDMPGetAlerts:
                    var alerts = new ArrayList();
                    if (scanPrinter.Device.DeviceStatus.EntriesFull.Length > 0)
                    {
                        foreach (var entryFull in scanPrinter.Device.DeviceStatus.EntriesFull)
                        {
                            alerts.Add(new ArrayList { entryFull.SeverityLevel, entryFull.TrainingLevel, entryFull.Group, entryFull.GroupIndex, entryFull.Location, entryFull.Code, entryFull.Description });
                        }
                    }
                    this.log.LogDebug($"Alerts from MPSMonitor: {JsonSerializer.Serialize(alerts)}");
                    return alerts;

                case DPROP.KDMPGetTotalCopierPages:
                    return scanPrinter.CounterSet.Function_Copy.ColorTypes.Pages;

                // Returns three monochrome counts in the order copy, printer, fax, instead of a
                // single value.
                case DPROP.KDMPGetCopierImpressions:
                    var copierImpressions = new ArrayList {
                        scanPrinter.CounterSet.Function_Copy.ColorTypes.Mono_Pages,
                        scanPrinter.CounterSet.Function_Printer.ColorTypes.Mono_Pages,
                        scanPrinter.CounterSet.Function_Fax.Mono_Pages
                    };
                    return copierImpressions;

                case DPROP.KDMPGetCopier_Sum:
                    return scanPrinter.CounterSet.Function_Copy.ColorTypes.Color_Pages;

                // Returns two full-colour counts in the order copy, printer.
                case DPROP.KDMPGetCopierFullColor:
                    var copierFullColorPages = new ArrayList {
                        scanPrinter.CounterSet.Function_Copy.ColorTypes.FullColor_Pages,
                        scanPrinter.CounterSet.Function_Printer.ColorTypes.FullColor_Pages
                    };
                    return copierFullColorPages;

                case DPROP.KDMPGetCopierTwoColor:
                    return scanPrinter.CounterSet.Function_Copy.ColorTypes.TwoColor_Pages;

                // Wrapped in a one-item list, unlike the other single-value counter cases.
                case DPROP.KDMPGetCopierSingleColor:
                    var copierSingleColorPages = new ArrayList {
                        scanPrinter.CounterSet.Function_Copy.ColorTypes.SingleColor_Pages
                    };
                    return copierSingleColorPages;

                case DPROP.KDMPGetTotalPrintedPages:
                    return scanPrinter.CounterSet.Function_Printer.ColorTypes.Pages;

                case DPROP.KDMPGetPrinter_Sum:
                    return scanPrinter.CounterSet.Function_Printer.ColorTypes.Color_Pages;

                case DPROP.KDMPGetPrinterTwoColor:
                    return scanPrinter.CounterSet.Function_Printer.ColorTypes.TwoColor_Pages;

                case DPROP.KDMPGetPrinterSingleColor:
                    return scanPrinter.CounterSet.Function_Printer.ColorTypes.SingleColor_Pages;

                case DPROP.KDMPGetTotalFaxSentPages:
                    return scanPrinter.CounterSet.Function_Fax.Pages;

                case DPROP.KDMPGetFaxImpressions:
                    return scanPrinter.CounterSet.Function_Fax.Mono_Pages;

                case DPROP.KDMPGetFax_Sum:
                    return scanPrinter.CounterSet.Function_Fax.Color_Pages;

                case DPROP.KDMPGetOtherTotalPages:
                    return scanPrinter.CounterSet.Function_Other.Pages;

                case DPROP.KDMPGetOtherImpressions:
                    return scanPrinter.CounterSet.Function_Other.Mono_Pages;

                case DPROP.KDMPGetOther_Sum:
                    return scanPrinter.CounterSet.Function_Other.Color_Pages;

                case DPROP.KDMPGetOtherFullColor:
                    return scanPrinter.CounterSet.Function_Other.FullColor_Pages;

                case DPROP.KDMPGetOtherTwoColor:
                    return scanPrinter.CounterSet.Function_Other.TwoColor_Pages;

                case DPROP.KDMPGetOtherSingleColor:
                    return scanPrinter.CounterSet.Function_Other.SingleColor_Pages;

                case DPROP.KDMPGetTotalCountOfPagesForAllFunctions:
                    return scanPrinter.CounterSet.Function_Total.ColorTypes.Pages;

                case DPROP.KDMPGetTotalBlackAndWhite:
                    return scanPrinter.CounterSet.Function_Total.ColorTypes.Mono_Pages;

                case DPROP.KDMPGetTotal_Sum:
                    return scanPrinter.CounterSet.Function_Total.ColorTypes.Color_Pages;

                case DPROP.KDMPGetTotalFullColor:
                    return scanPrinter.CounterSet.Function_Total.ColorTypes.FullColor_Pages;

                case DPROP.KDMPGetTotalTwoColor:
                    return scanPrinter.CounterSet.Function_Total.ColorTypes.TwoColor_Pages;

                case DPROP.KDMPGetTotalSingleColor:
                    return scanPrinter.CounterSet.Function_Total.ColorTypes.SingleColor_Pages;

                // Cases using the V3 and V2 interfaces assume the counter set implements them; the
                // as-cast gives null otherwise and the following member access throws
                // NullReferenceException.
                case DPROP.KDMPGetDuplex:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).DuplexCounters.Duplex;

                // Large-paper counters come from the entry whose PaperSize text equals Large; when
                // no entry matches, the null-conditional returns null instead of a count.
                case DPROP.KDMPGetTotalCountOfLargeSizePages:
                    return this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.Pages;

                case DPROP.KDMPGetTotalLargeBlackAndWhite:
                    return this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.Mono_Pages;

                case DPROP.KDMPGetLargeImpressions_Sum:
                    return this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.Color_Pages;

                case DPROP.KDMPGetLargeFullColor:
                    return this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.FullColor_Pages;

                case DPROP.KDMPGetLargeTwoColor:
                    return this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.TwoColor_Pages;

                case DPROP.KDMPGetLargeSingleColor:
                    return this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.SingleColor_Pages;

                case DPROP.KDMPGetDuplexLarge:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).DuplexCounters.LargeDuplex;

                case DPROP.KDMPGetOtherDoubleClickTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.DoubleClick.Pages;

                case DPROP.KDMPGetOtherDoubleClickBlackAndWhite:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.DoubleClick.Mono_Pages;

                case DPROP.KDMPGetOtherDoubleClickSum:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.DoubleClick.Color_Pages;

                case DPROP.KDMPGetOtherDoubleClickFullColor:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.DoubleClick.FullColor_Pages;

                case DPROP.KDMPGetOtherDoubleClickTwoColor:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.DoubleClick.TwoColor_Pages;

                case DPROP.KDMPGetOtherDoubleClickSingleColor:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.DoubleClick.SingleColor_Pages;

                case DPROP.KDMPGetDuplexDoubleClick:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).DuplexCounters.DoubleClick;

                case DPROP.KDMPGetPrintTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Print.Pages;

                case DPROP.KDMPGetPrintBlackAndWhite:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Print.Mono_Pages;

                case DPROP.KDMPGetPrintSum:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Print.Color_Pages;

                case DPROP.KDMPGetPrintFullColor:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Print.FullColor_Pages;

                case DPROP.KDMPGetPrintTwoColor:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Print.TwoColor_Pages;

                case DPROP.KDMPGetPrintSingleColor:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Print.SingleColor_Pages;

                case DPROP.KDMPGetDevelopTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.Develop.Pages;

                case DPROP.KDMPGetDevelopBlackAndWhite:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.Develop.Mono_Pages;

                case DPROP.KDMPGetDevelopSum:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.Develop.Color_Pages;

                case DPROP.KDMPGetTotalCopierPagesScanned:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Copier.Pages;

                case DPROP.KDMPGetScannedCopierBlackAndWhite:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Copier.Mono_Pages;

                case DPROP.KDMPGetScannedCopier_Sum:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Copier.Color_Pages;

                case DPROP.KDMPGetTotalFaxSendPagesScanned:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Fax.Pages;

                case DPROP.KDMPGetScannedFaxBlackAndWhite:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Fax.Mono_Pages;

                case DPROP.KDMPGetScannedFax_Sum:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Fax.Color_Pages;

                case DPROP.KDMPGetScannedOtherPages:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Other.Pages;

                case DPROP.KDMPGetScannedOtherBlackAndWhite:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Other.Mono_Pages;

                case DPROP.KDMPGetScannedOther_Sum:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Other.Color_Pages;

                case DPROP.KDMPGetTotalScannedPages:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Total.Pages;

                case DPROP.KDMPGetScannedBlackAndWhite:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Total.Mono_Pages;

                case DPROP.KDMPGetScanned_Sum:
                    return (scanPrinter.CounterSet as IMVCounterSet_V2).Scanned.Total.Color_Pages;

                case DPROP.KDMPGetUsageScanTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Scan.Pages;

                case DPROP.KDMPGetScanBlackAndWhite:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Scan.Mono_Pages;

                case DPROP.KDMPGetScanSum:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.Scan.Color_Pages;

                // The three quality-level counters map Level1, Level2 and Level3 colour pages to
                // low, middle and high totals.
                case DPROP.KDMPGetTotalLow:
                    return scanPrinter.CounterSet.Function_Total.QualityTypes.Level1_Color_Pages;

                case DPROP.KDMPGetTotalMiddle:
                    return scanPrinter.CounterSet.Function_Total.QualityTypes.Level2_Color_Pages;

                case DPROP.KDMPGetTotalHigh:
                    return scanPrinter.CounterSet.Function_Total.QualityTypes.Level3_Color_Pages;

                case DPROP.KDMPGetUsageProfessionalTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.ColorCategory.Professional;

                case DPROP.KDMPGetUsageProfessionalAccentTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.ColorCategory.ProfessionalAccent;

                case DPROP.KDMPGetUsageOfficeTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.ColorCategory.Office;

                case DPROP.KDMPGetUsageOfficeAccentTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Usage.ColorCategory.OfficeAccent;

                case DPROP.KDMPGetOtherStapleTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.Staple;

                case DPROP.KDMPGetOtherFaxSendTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.FaxSend;

                case DPROP.KDMPGetOtherFaxReceiveTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.FaxReceived;

                case DPROP.KDMPGetOtherConfigurationTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.Configuration;

                case DPROP.KDMPGetOtherLinearFeetTotal:
                    return (scanPrinter.CounterSet as IMVCounterSet_V3).Other.LinearFeet;
                // Delegates to GetGeneralConsumables, which has its own guard and returns a list
                // of GeneralConsumable objects.
                case DPROP.KDMPGetGeneralConsumablesInfo:
                    var consumables = GetGeneralConsumables();
                    return consumables;
                default:
                    // Unknown ids are logged at debug level before the exception is thrown, so
                    // callers must be ready to catch PropertyNotSupportedException.
                    log.LogDebug("GetProperty: property <{0}> not supported.", devProperty);
                    throw new PropertyNotSupportedException(devProperty);
            }
        }
        /// <summary>
        /// Looks up the stored device for an IP, loads its gateway counters from the database and
        /// writes the serialised counter set to the distinguishable counter log when any counter
        /// fails validation. All exceptions are caught and logged, so the method never throws.
        /// </summary>
        private void LogErrorCounter(IPAddress ipAddress, IMVCounterSet counterSet)
        {
            try
            {
                var ip = ipAddress.ToString();
              
                var deviceDataAccess = new DeviceDataAccess();
                // The lookup takes a list with one IP string and the first id returned is used; a
                // null list or no ids means the device is not yet stored.
                var deviceIds = deviceDataAccess.GetDeviceIds(new List<string> { ip }, false);
                string deviceId = null;
                if(deviceIds != null)
                {
                    deviceId = deviceIds.FirstOrDefault();
                }

                // Without a device id there are no stored counters to compare, so the method logs
                // and returns early.
                if(String.IsNullOrEmpty(deviceId))
                {
                    log.SecureLogError($"LogErrorCounter cannot find id for {ip:secure}. Possible it is first discovery");
                    return;
                }
                   
                var gwCounters = deviceDataAccess.GetDeviceCountersGateway(deviceId);

                if (!IsCounterValid(deviceId, gwCounters, counterSet))
                {
                    // The counter set is serialised only when validation fails, keeping the normal
                    // path free of JSON work.
                    var msg = SecureLoggerExtension.FormatAsSecureString($"CollectDeviceData: {ip:secure}: Result: {JsonSerializer.Serialize(counterSet):protect}");

                    log.DistinguishableCounterLogging(deviceId, "MPS result", output: msg);
                }
            }
            catch (Exception ex)
            {
                log.LogError("LogErrorCounter exception: {0}", ex);
            }
        }

        /// <summary>
        /// Checks one polled counter against its stored value. Both null passes; a null polled
        /// value with a stored value fails; no stored value passes; a stored value above the polled
        /// one fails; an increase above 1000 fails. For example, stored 5000 with polled 6001 fails
        /// (difference 1001), while polled 6000 passes (difference 1000).
        /// </summary>
        private bool CompareCounter(string deviceId, int? counter, long? counterFromDb)
        {
            if (counter == null)
            {
                if (counterFromDb == null)
                {
                    return true;
                }
                else
                {
                    // Each failing branch writes its own reason to the counter log with the device
                    // id, the stored value and the polled value where present.
                    log.DistinguishableCounterLogging(deviceId, $"MPS counter: {counter}", Convert.ToInt64(counterFromDb.Value), null, "MPS returned null");
                    return false;
                }
            }

            if (counterFromDb == null)
            {
                return true;
            }

            if (counterFromDb > Convert.ToInt64(counter.Value))
            {
                log.DistinguishableCounterLogging(deviceId, $"MPS counter: {counter}", Convert.ToInt64(counterFromDb.Value), Convert.ToInt64(counter.Value), "Value in the db less than value that was returned by MPS");
                return false;
            }

            // The difference is computed from int and long operands, so it is evaluated as long.
            if (counter.Value - counterFromDb.Value > 1000)
            {
                log.DistinguishableCounterLogging(deviceId, $"MPS counter: {counter}", Convert.ToInt64(counterFromDb.Value), Convert.ToInt64(counter.Value), "MPS returned value that greated than value in the db on 1000");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when every mapped counter passes CompareCounter, and false when the
        /// device id is empty or either counter source is null.
        /// </summary>
        private bool IsCounterValid(string deviceId,
                                    OBROVIK.Utility.DomainModel.Device.DeviceCountersGateway gwCounters,
                                    IMVCounterSet counterSet)
        {
            // The compound assignment with &= evaluates every comparison without short-circuiting,
            // so each failing counter is logged even after the first failure.
            bool retVal = true;
            if(!String.IsNullOrEmpty(deviceId) && gwCounters != null && counterSet != null)
            {
                retVal &= CompareCounter(deviceId, counterSet.Function_Copy.ColorTypes.Pages, gwCounters.TotalCopierPagesResult);
                retVal &= CompareCounter(deviceId, counterSet.Function_Printer.ColorTypes.Pages, gwCounters.TotalPrintedPagesResult);

                retVal &= CompareCounter(deviceId, counterSet.Function_Printer.ColorTypes.Color_Pages, gwCounters.PrinterSum);
                retVal &= CompareCounter(deviceId, counterSet.Function_Printer.ColorTypes.TwoColor_Pages, gwCounters.PrinterTwoColor);
                retVal &= CompareCounter(deviceId, counterSet.Function_Printer.ColorTypes.SingleColor_Pages, gwCounters.PrinterSingleColor);

                retVal &= CompareCounter(deviceId, counterSet.Function_Fax.Pages, gwCounters.FaxTotal);
                retVal &= CompareCounter(deviceId, counterSet.Function_Fax.Mono_Pages, gwCounters.FaxBlackAndWhite);
                retVal &= CompareCounter(deviceId, counterSet.Function_Fax.Color_Pages, gwCounters.FaxSum);

                retVal &= CompareCounter(deviceId, counterSet.Function_Other.Pages, gwCounters.OtherTotal);
                retVal &= CompareCounter(deviceId, counterSet.Function_Other.Mono_Pages, gwCounters.OtherBlackAndWhite);
                retVal &= CompareCounter(deviceId, counterSet.Function_Other.Color_Pages, gwCounters.OtherSum);
                retVal &= CompareCounter(deviceId, counterSet.Function_Other.FullColor_Pages, gwCounters.OtherFullColor);
                retVal &= CompareCounter(deviceId, counterSet.Function_Other.TwoColor_Pages, gwCounters.OtherTwoColor);
                retVal &= CompareCounter(deviceId, counterSet.Function_Other.SingleColor_Pages, gwCounters.OtherSingleColor);

                retVal &= CompareCounter(deviceId, counterSet.Function_Total.ColorTypes.Pages, gwCounters.TotalTotal);
                retVal &= CompareCounter(deviceId, counterSet.Function_Total.ColorTypes.Mono_Pages, gwCounters.TotalBlackWhiteResult);
                retVal &= CompareCounter(deviceId, counterSet.Function_Total.ColorTypes.Color_Pages, gwCounters.TotalSum);
                retVal &= CompareCounter(deviceId, counterSet.Function_Total.ColorTypes.FullColor_Pages, gwCounters.TotalFullColorResult);
                retVal &= CompareCounter(deviceId, counterSet.Function_Total.ColorTypes.TwoColor_Pages, gwCounters.TotalTwoColor);
                retVal &= CompareCounter(deviceId, counterSet.Function_Total.ColorTypes.SingleColor_Pages, gwCounters.TotalSingleColorResult);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).DuplexCounters.Duplex, gwCounters.DuplexTotal);

                // These large-paper comparisons read the cached scan result through
                // GetPaperSizeEntry rather than the counterSet argument, so they compare whatever
                // the lazy task currently holds.
                retVal &= CompareCounter(deviceId, this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.Pages, gwCounters.LargeTotal);
                retVal &= CompareCounter(deviceId, this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.Mono_Pages, gwCounters.LargeBlackAndWhite);
                retVal &= CompareCounter(deviceId, this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.Color_Pages, gwCounters.LargeSum);
                retVal &= CompareCounter(deviceId, this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.FullColor_Pages, gwCounters.LargeFullColor);
                retVal &= CompareCounter(deviceId, this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.TwoColor_Pages, gwCounters.LargeTwoColor);
                retVal &= CompareCounter(deviceId, this.GetPaperSizeEntry(PaperSize.Large)?.ColorTypes.SingleColor_Pages, gwCounters.LargeSingleColor);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).DuplexCounters.LargeDuplex, gwCounters.DuplexLarge);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.DoubleClick.Pages, gwCounters.OtherDoubleClickTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.DoubleClick.Mono_Pages, gwCounters.OtherDoubleClickBlackAndWhite);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.DoubleClick.Color_Pages, gwCounters.OtherDoubleClickSum);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.DoubleClick.FullColor_Pages, gwCounters.OtherDoubleClickFullColor);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.DoubleClick.TwoColor_Pages, gwCounters.OtherDoubleClickTwoColor);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.DoubleClick.SingleColor_Pages, gwCounters.OtherDoubleClickSingleColor);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).DuplexCounters.DoubleClick, gwCounters.DuplexDoubleClick);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Print.Pages, gwCounters.UsagePrintTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Print.Mono_Pages, gwCounters.UsagePrintBlackAndWhite);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Print.Color_Pages, gwCounters.UsagePrintSum);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Print.FullColor_Pages, gwCounters.UsagePrintFullColor);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Print.TwoColor_Pages, gwCounters.UsagePrintTwoColor);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Print.SingleColor_Pages, gwCounters.UsagePrintSingleColor);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.Develop.Pages, gwCounters.OtherDevelopTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.Develop.Mono_Pages, gwCounters.OtherDevelopBlackAndWhite);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.Develop.Color_Pages, gwCounters.OtherDevelopSum);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Copier.Pages, gwCounters.CopierTotalScaned);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Copier.Mono_Pages, gwCounters.ScannedCopierBlackAndWhite);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Copier.Color_Pages, gwCounters.ScannedCopierSum);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Fax.Pages, gwCounters.FaxTotalScaned);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Fax.Mono_Pages, gwCounters.ScannedFaxBlackAndWhite);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Fax.Color_Pages, gwCounters.ScannedFaxSum);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Total.Pages, gwCounters.TotalScannedPagesResult);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Total.Mono_Pages, gwCounters.ScannedTotalBlackAndWhite);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V2).Scanned.Total.Color_Pages, gwCounters.ScannedTotalSum);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Scan.Pages, gwCounters.UsageScanTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Scan.Mono_Pages, gwCounters.UsageScanBlackAndWhite);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.Scan.Color_Pages, gwCounters.UsageScanSum);

                retVal &= CompareCounter(deviceId, counterSet.Function_Total.QualityTypes.Level1_Color_Pages, gwCounters.TotalLow);
                retVal &= CompareCounter(deviceId, counterSet.Function_Total.QualityTypes.Level2_Color_Pages, gwCounters.TotalMiddle);
                retVal &= CompareCounter(deviceId, counterSet.Function_Total.QualityTypes.Level3_Color_Pages, gwCounters.TotalHigh);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.ColorCategory.Professional, gwCounters.UsageProfessionalTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.ColorCategory.ProfessionalAccent, gwCounters.UsageProfessionalAccentTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.ColorCategory.Office, gwCounters.UsageOfficeTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Usage.ColorCategory.OfficeAccent, gwCounters.UsageOfficeAccentTotal);

                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.Staple, gwCounters.OtherStapleTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.Configuration, gwCounters.OtherConfigurationTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.LinearFeet, gwCounters.OtherLinearFeetTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.FaxSend, gwCounters.OtherFaxSendTotal);
                retVal &= CompareCounter(deviceId, (counterSet as IMVCounterSet_V3).Other.FaxReceived, gwCounters.OtherFaxReceiveTotal);

                retVal &= CompareCounter(deviceId, counterSet.Function_Copy.ColorTypes.Mono_Pages, gwCounters.CopierBlackAndWhite);
                retVal &= CompareCounter(deviceId, counterSet.Function_Printer.ColorTypes.Mono_Pages, gwCounters.PrinterBlackAndWhite);
                retVal &= CompareCounter(deviceId, counterSet.Function_Copy.ColorTypes.Color_Pages, gwCounters.CopierSum);
                retVal &= CompareCounter(deviceId, counterSet.Function_Copy.ColorTypes.FullColor_Pages, gwCounters.CopierFullColor);
                retVal &= CompareCounter(deviceId, counterSet.Function_Printer.ColorTypes.FullColor_Pages, gwCounters.PrinterFullColor);
                retVal &= CompareCounter(deviceId, counterSet.Function_Copy.ColorTypes.TwoColor_Pages, gwCounters.CopierTwoColor);
                retVal &= CompareCounter(deviceId, counterSet.Function_Copy.ColorTypes.SingleColor_Pages, gwCounters.CopierSingleColor);

                return retVal;
            }
            return false;
        }

        /// <summary>
        /// Builds GeneralConsumable entries for every reported consumable except four excluded
        /// supply types. Level is copied from the device, capacity is fixed, and type and colorant
        /// are derived from the consumable's type and colour text.
        /// </summary>
        private ArrayList GetGeneralConsumables()
        {
            // Consumables of these supply types are skipped entirely and never appear in the
            // returned list.
            List<IConsumable.SupplyTypeEnum> consumablesTypesForFilter = new List<IConsumable.SupplyTypeEnum>()
            {
                IConsumable.SupplyTypeEnum.FuserOil,
                IConsumable.SupplyTypeEnum.Fuser,
                IConsumable.SupplyTypeEnum.CollectedHole,
                IConsumable.SupplyTypeEnum.OpticalPhotoCoductor,
            };
            var result = new ArrayList();
            if (_mpsDevice == null ||
                _mpsDevice.Result == null ||
                _mpsDevice.Result.Result == null ||
                _mpsDevice.Result.Result.Error != MpsMonitor.Mvl.Common.Dtos.MVResultError.Success ||
                _mpsDevice.Result.DiscoverAndScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Consumables == null)
            {

                throw new ArgumentException("Failed to retrieve MPS Device information.");
            }

            // The loop variable is typed as IMVConsumable, so each element is cast to that
            // interface as it is enumerated.
            foreach (IMVConsumable consumable in _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Consumables)
            {
                if (consumable != null && !consumablesTypesForFilter.Contains((IConsumable.SupplyTypeEnum)consumable.Type))
                {
                    if(consumable != null)
                    {
                        // Level requires a value on the device's nullable level. Type set here by
                        // a direct cast is always replaced by the switch below, whose default
                        // covers every other value.
                        GeneralConsumable generalConsumable = new GeneralConsumable()
                        {
                            Level = consumable.Level.Value,
                            Type = (ConsumableType)consumable.Type,
                            Name = consumable.Description,
                            MaxCapacity = GENERAL_CONSUMABLE_MAX_CAPACITY
                        };
                        
                        
                        if(generalConsumable != null)
                        {
                            // The colour checks run in sequence and do not stop at a match, so
                            // when the text contains several colour words the last matching check
                            // wins. For example, "Cyan/Black" ends up Black.
                            if(!String.IsNullOrEmpty(consumable.Color))
                            {
                                if (consumable.Color.ToLower().Contains("cyan"))
                                {
                                    generalConsumable.Colorant = TonerColorant.Cyan;
                                }

                                if (consumable.Color.ToLower().Contains("yellow"))
                                {
                                    generalConsumable.Colorant = TonerColorant.Yellow;
                                }

                                if (consumable.Color.ToLower().Contains("magenta"))
                                {
                                    generalConsumable.Colorant = TonerColorant.Magenta;
                                }

                                if (consumable.Color.ToLower().Contains("black"))
                                {
                                    generalConsumable.Colorant = TonerColorant.Black;
                                }
                            }

                            // Maps each supported supply type to its consumable type; any type not
                            // listed becomes Unknown rather than failing.
                            switch((IConsumable.SupplyTypeEnum)consumable.Type)
                            {
                                case IConsumable.SupplyTypeEnum.TrayMarkingLift:
                                    generalConsumable.Type = ConsumableType.TrayMarkingLift;
                                    break;
                                case IConsumable.SupplyTypeEnum.TrayMarkingFeed:
                                    generalConsumable.Type = ConsumableType.TrayMarkingFeed;
                                    break;
                                case IConsumable.SupplyTypeEnum.Glue:
                                    generalConsumable.Type = ConsumableType.Glue;
                                    break;
                                case IConsumable.SupplyTypeEnum.WasteConveyanceUnit:
                                    generalConsumable.Type = ConsumableType.WasteConveyanceUnit;
                                    break;
                                case IConsumable.SupplyTypeEnum.WasteFusing:
                                    generalConsumable.Type = ConsumableType.WasteFusing;
                                    break;
                                case IConsumable.SupplyTypeEnum.KitMaintenance:
                                    generalConsumable.Type = ConsumableType.Maintenance;
                                    break;
                                case IConsumable.SupplyTypeEnum.Staples:
                                    generalConsumable.Type = ConsumableType.Staple;
                                    break;
                                case IConsumable.SupplyTypeEnum.Stamp:
                                    generalConsumable.Type = ConsumableType.Stamp;
                                    break;
                                case IConsumable.SupplyTypeEnum.PrintHeadMaintenanceCartridge:
                                    generalConsumable.Type = ConsumableType.PrintHeadMaintenanceCartridge;
                                    break;
                                case IConsumable.SupplyTypeEnum.StapleHoles:
                                    generalConsumable.Type = ConsumableType.StapleHoles;
                                    break;
                                case IConsumable.SupplyTypeEnum.Toner:
                                    generalConsumable.Type = ConsumableType.Toner;
                                    break;
                                case IConsumable.SupplyTypeEnum.FaxPrintCartridge:
                                    generalConsumable.Type = ConsumableType.FaxPrintCartridge;
                                    break;
                                case IConsumable.SupplyTypeEnum.Corona:
                                    generalConsumable.Type = ConsumableType.Corona;
                                    break;
                                case IConsumable.SupplyTypeEnum.BuildingUnit:
                                    generalConsumable.Type = ConsumableType.BuildingUnit;
                                    break;
                                case IConsumable.SupplyTypeEnum.SewingNeedle:
                                    generalConsumable.Type = ConsumableType.SewingNeedle;
                                    break;
                                case IConsumable.SupplyTypeEnum.PrintCartridge:
                                    generalConsumable.Type = ConsumableType.PrintCartridge;
                                    break;
                                case IConsumable.SupplyTypeEnum.PrintHead:
                                    generalConsumable.Type = ConsumableType.PrintHead;
                                    break;
                                case IConsumable.SupplyTypeEnum.Binder:
                                    generalConsumable.Type = ConsumableType.Binder;
                                    break;
                                case IConsumable.SupplyTypeEnum.TrayMarking:
                                    generalConsumable.Type = ConsumableType.TrayMarking;
                                    break;
                                case IConsumable.SupplyTypeEnum.TransferRoller:
                                    generalConsumable.Type = ConsumableType.TransferRoller;
                                    break;
                                case IConsumable.SupplyTypeEnum.WindingOfStaples:
                                    generalConsumable.Type = ConsumableType.WindingOfStaples;
                                    break;
                                case IConsumable.SupplyTypeEnum.Ribbon:
                                    generalConsumable.Type = ConsumableType.Ribbon;
                                    break;
                                case IConsumable.SupplyTypeEnum.PunchRemnant:
                                    generalConsumable.Type = ConsumableType.PunchRemnant;
                                    break;
                                case IConsumable.SupplyTypeEnum.BindingMaterial:
                                    generalConsumable.Type = ConsumableType.BindingMaterial;
                                    break;
                                case IConsumable.SupplyTypeEnum.MaintenanceKit:
                                    generalConsumable.Type = ConsumableType.MaintenanceKit;
                                    break;
                                case IConsumable.SupplyTypeEnum.InkCartridge:
                                    generalConsumable.Type = ConsumableType.InkCartridge;
                                    break;
                                case IConsumable.SupplyTypeEnum.TonerCollectingBottle:
                                    generalConsumable.Type = ConsumableType.TonerCollectingBottle;
                                    break;
                                case IConsumable.SupplyTypeEnum.PhotocoductorUnit:
                                    generalConsumable.Type = ConsumableType.PhotoCoductorUnit;
                                    break;
                                case IConsumable.SupplyTypeEnum.LaminatorPad:
                                    generalConsumable.Type = ConsumableType.LaminatorPad;
                                    break;
                                default:
                                    generalConsumable.Type = ConsumableType.Unknown;
                                    break;
                            }

                            result.Add(generalConsumable);
                        }   
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the last paper-size entry whose PaperSize text equals the enum name, or null
        /// when none matches. It throws ArgumentException when the result, scan data, counter set
        /// or its V3 paper-size collection is missing or the result code is not Success.
        /// </summary>
        private IPaperSizeEntry GetPaperSizeEntry(PaperSize paperSize)
        {
            if (_mpsDevice == null ||
                _mpsDevice.Result == null ||
                _mpsDevice.Result.Result.Error != MpsMonitor.Mvl.Common.Dtos.MVResultError.Success ||
                _mpsDevice.Result.DiscoverAndScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter == null ||
                (_mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.CounterSet == null ||
                    (_mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.CounterSet as IMVCounterSet_V3).PaperSize == null))
            {
                throw new ArgumentException("Failed to retrieve MPS Device information.");
            }

            IPaperSizeEntry ret = null;
            var v3 = _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.CounterSet as IMVCounterSet_V3;
            foreach (IPaperSizeEntry e in v3.PaperSize)
            {
                // The comparison is an ordinal, case-sensitive string equality against the enum
                // member's name, so an entry written with different casing does not match.
                if (e.PaperSize == paperSize.ToString())
                {
                    ret = e;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the description of the consumable matching the toner kind, or null when
        /// GetSupply finds none; GetSupply may throw ArgumentException first if the cached result
        /// is incomplete.
        /// </summary>
        private string GetName(TonerKind kind)
        {
            var supply = GetSupply(kind);

            string result = null;
            if (supply != null)
            {
                result = supply.Description;
            }

            log.LogDebug($"GetName() kind={kind}, consumableName={result}");
            return result;
        }

        /// <summary>
        /// Returns a two-item array for one toner kind: index 0 is a level and index 1 a flag for
        /// the four colour toners. When no branch applies, both items stay null.
        /// </summary>
        private int?[] GetLevel(TonerKind kind, string manufacturer)
        {
            if (_mpsDevice == null ||
                _mpsDevice.Result == null ||
                _mpsDevice.Result.Result == null ||
                _mpsDevice.Result.Result.Error != MpsMonitor.Mvl.Common.Dtos.MVResultError.Success ||
                _mpsDevice.Result.DiscoverAndScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device.DeviceStatus == null)
            {

                throw new ArgumentException("Failed to retrieve MPS Device information.");
            }

            var supply = GetSupply(kind);
            int?[] result = new int?[2];

            // For Waste with alert entries present, the level comes from alert codes rather than
            // from a supply: -1 for a full code, 0 for a near-full or mistake code, otherwise -3,
            // and index 1 stays null.
            if (kind == TonerKind.Waste &&
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device.DeviceStatus.EntriesFull != null)
            {
                int level;
                // Each alert code is converted by its string form into AlertCode through
                // Enum.Parse before comparison, and full codes are checked before near-full ones
                // so a device reporting both gets -1.
                if (_mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device.DeviceStatus.EntriesFull.Any(e => (AlertCode)Enum.Parse(typeof(AlertCode), e.Code.ToString()) == AlertCode.MaintenanceKitFull || (AlertCode)Enum.Parse(typeof(AlertCode), e.Code.ToString()) == AlertCode.WasteTonerFull))
                {
                    level = -1;
                }
                else if (_mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Device.DeviceStatus.EntriesFull.Any(e => (AlertCode)Enum.Parse(typeof(AlertCode), e.Code.ToString()) == AlertCode.MaintenanceKitNearfull || (AlertCode)Enum.Parse(typeof(AlertCode), e.Code.ToString()) == AlertCode.WasteTonerMistake))
                {
                    level = 0;
                }
                else
                {
                    level = -3;
                }

                result = new int?[] { level, null };
            }
            else if (supply != null)
            {
                // Any other kind with a matching supply takes the supply's level as is; only the
                // colour toners get the adjustments below.
                result = new int?[] { supply.Level, null };

                if (kind == TonerKind.Cyan ||
                    kind == TonerKind.Magenta ||
                    kind == TonerKind.Yellow ||
                    kind == TonerKind.Black)
                {
                    // Manufacturer text is upper-cased so the brand checks below ignore case.
                    manufacturer = manufacturer.ToUpper();

                    // For the first two brand strings, a reported level of -100 is replaced by 5;
                    // for the third, a level of -3 is replaced by 5. Other levels pass through
                    // unchanged.
                    if (manufacturer.Contains("RICOH") || manufacturer.Contains("NRG"))
                    {
                        if (supply.Level == -100)
                        {
                            result[0] = 5;
                        }
                    }
                    if (manufacturer.Contains("LEXMARK"))
                    {
                        if (supply.Level == -3)
                        {
                            result[0] = 5;
                        }
                    }

                    // The flag is computed from the original supply level, not the adjusted one: a
                    // reported -2 gives 1, anything else gives 0.
                    result[1] = (supply.Level == -2) ? 1 : 0;
                }
            }

            log.LogDebug($"GetLevel() kind={kind},supply={JsonSerializer.Serialize(supply)}, result={JsonSerializer.Serialize(result)}");

            return result;
        }

        /// <summary>
        /// Scans the cached consumables for one matching the toner kind and returns the last match,
        /// or null. It throws ArgumentException when the result or scan data is missing or the code
        /// is not Success, and logs an error when nothing matches.
        /// </summary>
        private IMVConsumable GetSupply(TonerKind kind)
        {
            if (_mpsDevice == null ||
                _mpsDevice.Result == null ||
                _mpsDevice.Result.Result == null ||
                _mpsDevice.Result.Result.Error != MpsMonitor.Mvl.Common.Dtos.MVResultError.Success ||
                _mpsDevice.Result.DiscoverAndScanPrinter == null ||
                _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter == null)
            {

                throw new ArgumentException("Failed to retrieve MPS Device information.");
            }

            IMVConsumable result = null;
            if (_mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Consumables != null)
            {
                foreach (var supply in _mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Consumables)
                {
                    // Later matches overwrite earlier ones, so with two black toners listed the
                    // second one is returned.
                    if (kind != null && supply != null && kind.Matches(supply))
                    {
                        result = supply;
                    }

                }

                if (result == null)
                {
                    // The full consumable list is serialised into the error log so the unmatched
                    // data can be inspected.
                    log.LogError($"GetSupply() no match found: kind={kind}, consumable={JsonSerializer.Serialize(_mpsDevice.Result.DiscoverAndScanPrinter.ScanPrinter.Consumables)}");
                }
            }
            else
            {
                log.LogError($"GetSupply() Consumables is empty. No supply found: kind={kind}");
            }

            return result;
        }

        /// <summary>
        /// Nothing to wake for this device type, so it returns an already completed task.
        /// </summary>
        public Task WakeUpAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// This controller is read-only; all four set overloads throw NotSupportedException.
        /// </summary>
        public Task<object> SetPropertyAsync(int propID, object val)
        {
            throw new NotSupportedException();
        }

        public Task<object> SetPropertyAsync(int propID, object val, Hashtable additionalParams)
        {
            throw new NotSupportedException();
        }

        public Task<List<object>> SetPropertiesAsync(Dictionary<int, object> props)
        {
            throw new NotSupportedException();
        }

        public Task<List<object>> SetPropertiesAsync(Dictionary<int, object> props, Dictionary<int, Hashtable> additionalParams)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Describes one toner kind as a set of supply types plus an optional colour regex. Its
        /// constructors are private, so only the five static instances below exist.
        /// </summary>
        private class TonerKind
        {
            public ISet<IConsumable.SupplyTypeEnum> MpsTypes;
            public Regex MpsColorantRegex;
            private TonerKind(ISet<IConsumable.SupplyTypeEnum> mpsTypes, string MpsColorantRegex = null)
            {
                this.MpsTypes = mpsTypes;
                // A null pattern leaves the regex null, which Matches treats as matching any
                // colour.
                this.MpsColorantRegex = MpsColorantRegex != null ? new Regex(MpsColorantRegex) : null;
            }

            /// <summary>
            /// Overload used by the colour toners: a pattern followed by one or more supply types.
            /// </summary>
            private TonerKind(string MpsColorantRegex, params IConsumable.SupplyTypeEnum[] mpsTypes) : this(new HashSet<IConsumable.SupplyTypeEnum>(mpsTypes), MpsColorantRegex) { }

            /// <summary>
            /// Overload used by Waste: supply types only, with no colour pattern.
            /// </summary>
            private TonerKind(params IConsumable.SupplyTypeEnum[] mpsTypes) : this(new HashSet<IConsumable.SupplyTypeEnum>(mpsTypes)) { }

            /// <summary>
            /// A supply matches when its type is in the set and, if a pattern exists, its colour
            /// text is non-null and matches the pattern.
            /// </summary>
            public bool Matches(IMVConsumable supply)
            {

                return MpsTypes != null && MpsTypes.Contains((IConsumable.SupplyTypeEnum)supply.Type) && (this.MpsColorantRegex == null || (supply.Color != null && MpsColorantRegex.IsMatch(supply.Color)));
            }

            /// <summary>
            /// The patterns are case-insensitive and bounded by word boundaries, so "Black Toner"
            /// matches Black while "Blackish" does not.
            /// </summary>
            public static readonly TonerKind Black = new TonerKind("(?i)\\bblack\\b", IConsumable.SupplyTypeEnum.Toner);
            public static readonly TonerKind Cyan = new TonerKind("(?i)\\b(cyan)\\b", IConsumable.SupplyTypeEnum.Toner);
            public static readonly TonerKind Magenta = new TonerKind("(?i)\\b(magenta)\\b", IConsumable.SupplyTypeEnum.Toner);
            public static readonly TonerKind Yellow = new TonerKind("(?i)\\b(yellow)\\b", IConsumable.SupplyTypeEnum.Toner);
            /// <summary>
            /// Waste has no colour pattern, so any consumable of the waste toner bottle type
            /// matches regardless of its colour text.
            /// </summary>
            public static readonly TonerKind Waste = new TonerKind(IConsumable.SupplyTypeEnum.WasteTonerBottle);

        }
    }
}
