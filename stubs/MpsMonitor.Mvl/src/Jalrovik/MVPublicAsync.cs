// Stand-in for MpsMonitor.Mvl (not served on NuGet), written for SyreVo: discovers and scans one printer over
// SNMP v1/v2c/v3 (through the Lextm.SharpSnmpLib stand-in) from the standard MIBs: system group, IF-MIB/IP-MIB
// (MAC), Host-Resources (memory, model, status), Printer-MIB (serial, supplies, colorants, alerts, life count)
// and page counters by function and colour under .1.3.6.1.4.1.0.9.F.C.0 (F 1 copy, 2 print, 3 fax, 4 other,
// 5 total, 6-9 scanned copier/fax/other/total, 10 duplex, 11 large paper, 12 double-click, 13 develop,
// 14 usage print, 15 usage scan, 16 quality levels, 17 colour categories, 18 staple/fax send/fax received/
// configuration/linear feet; C 1 pages, 2 mono, 3 colour, 4 full colour, 5 two-colour, 6 single colour).
// No answer gives MVResultError.Timeout; the token's cancellation ends the scan with OperationCanceledException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
using MpsMonitor.Mvl.Common.Dtos;
using MpsMonitor.Mvl.Definition.IMVInternal;
using MpsMonitor.Mvl.Jalrovik.Dtos;
using MpsMonitor.Mvl.Jalrovik.IMVPublicAsync;

namespace MpsMonitor.Mvl.Jalrovik
{
    public class MVPublicAsync : IMVPublicAsync.IMVPublicAsync
    {
        private static readonly string[] Subtrees =
        {
            "1.3.6.1.2.1.1", "1.3.6.1.2.1.2.2.1.6", "1.3.6.1.2.1.4.20.1.2", "1.3.6.1.2.1.25", "1.3.6.1.2.1.43", "1.3.6.1.4.1.0.9"
        };

        private const string Counters = "1.3.6.1.4.1.0.9.";

        private readonly MVPublicConfig config;

        public MVPublicAsync(MVPublicConfig config)
        {
            this.config = config;
        }

        public ValueTask<IDiscoverAndScanPrinterResult> DiscoverAndScanPrinterAsync(IDevice device, CancellationToken ct = default(CancellationToken))
        {
            return new ValueTask<IDiscoverAndScanPrinterResult>(Task.Run(() => Scan(device, ct), ct));
        }

        private IDiscoverAndScanPrinterResult Scan(IDevice device, CancellationToken ct)
        {
            Hashtable target = device.TargetInfo ?? new Hashtable();
            var endpoint = new IPEndPoint(IPAddress.Parse(device.IpAddress), target["snmp-port"] is int port ? port : config.SnmpPort);
            string community = target["snmp-readcomm"] as string ?? "public";
            int retry = target["snmp-retry"] is int r ? r : 0;
            int timeout = (int)device.WalkTimeOut.TotalMilliseconds;
            // snmp-v3-level 0/1/2 noAuthNoPriv/authNoPriv/authPriv, snmp-v3-hash 0/1 MD5/SHA, snmp-v3-encryption 0/1 DES/AES
            int level = Convert.ToInt32(target["snmp-v3-level"] ?? 0);
            var user = new V3Credentials
            {
                UserName = target["snmp-v3-usr"] as string,
                AuthPassword = level > 0 ? target["snmp-v3-pwd"] as string : null,
                Sha = Convert.ToInt32(target["snmp-v3-hash"] ?? 0) == 1,
                PrivPassword = level == 2 ? target["snmp-v3-pwd"] as string : null,
                Aes = Convert.ToInt32(target["snmp-v3-encryption"] ?? 0) == 1,
                ContextName = target["snmp-v3-context"] as string
            };
            var values = new Dictionary<string, Variable>();
            try
            {
                foreach (string subtree in Subtrees)
                {
                    ct.ThrowIfCancellationRequested();
                    foreach (Variable variable in Messenger.Walk(device.VersionCode, endpoint, community, subtree, timeout, retry, user))
                        values[variable.Id] = variable;
                }
            }
            catch (Lextm.SharpSnmpLib.Messaging.TimeoutException e)
            {
                return new DiscoverAndScanPrinterResult { Result = new MVResult { Error = MVResultError.Timeout, Message = e.Message } };
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                return new DiscoverAndScanPrinterResult { Result = new MVResult { Error = MVResultError.Failure, Message = e.Message } };
            }

            var scan = new Reader(values);
            string description = scan.Text("1.3.6.1.2.1.25.3.2.1.3." + scan.PrinterDeviceIndex()) ?? scan.Text("1.3.6.1.2.1.1.1.0") ?? string.Empty;
            string[] words = description.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var discover = new DiscoverPrinter
            {
                Brand = words.Length > 0 ? words[0] : null,
                Model = words.Length > 1 ? words[1] : null,
                SerialNumber = scan.Text("1.3.6.1.2.1.43.5.1.1.17.1"),
                MacAddress = scan.MacAddress(device.IpAddress),
                IPAddress = device.IpAddress,
                SystemName = scan.Text("1.3.6.1.2.1.1.5.0")
            };
            var scanPrinter = new ScanPrinter
            {
                Device = new MVDevice
                {
                    Location = scan.Text("1.3.6.1.2.1.1.6.0"),
                    FirmwareVersion = scan.Text("1.3.6.1.2.1.1.1.0"),
                    ColorCapable = scan.Number("1.3.6.1.2.1.43.10.2.1.6.1.1") is int colorants ? colorants > 1 : (bool?)null,
                    InstalledMemory = scan.Number("1.3.6.1.2.1.25.2.2.0"),
                    DeviceStatus = scan.Status()
                },
                ExternalInformation = new ExternalInformation { DnsHostName = HostName(endpoint.Address) },
                Consumables = scan.Consumables(),
                CounterSet = scan.CounterSet()
            };
            return new DiscoverAndScanPrinterResult
            {
                Result = new MVResult { Error = MVResultError.Success },
                DiscoverAndScanPrinter = new DiscoverAndScanPrinter { DiscoverPrinter = discover, ScanPrinter = scanPrinter }
            };
        }

        private static string HostName(IPAddress address)
        {
            try
            {
                return Dns.GetHostEntry(address).HostName;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private sealed class Reader
        {
            private readonly Dictionary<string, Variable> values;

            public Reader(Dictionary<string, Variable> values)
            {
                this.values = values;
            }

            public string Text(string oid)
            {
                return values.TryGetValue(oid, out Variable v) ? v.ToString() : null;
            }

            public int? Number(string oid)
            {
                if (!values.TryGetValue(oid, out Variable v) || v.Data == null)
                    return null;
                switch (v.Data)
                {
                    case int i: return i;
                    case uint u: return (int)Math.Min(u, int.MaxValue);
                    case ulong l: return (int)Math.Min(l, int.MaxValue);
                    default: return int.TryParse(v.ToString(), out int n) ? n : (int?)null;
                }
            }

            // Last sub-identifiers of the rows of a table column.
            public IEnumerable<string> Rows(string column)
            {
                return values.Keys.Where(k => k.StartsWith(column + ".")).Select(k => k.Substring(column.Length + 1))
                    .OrderBy(k => k.Split('.').Select(int.Parse).ToArray(), Comparer<int[]>.Create(CompareOid)).ToList();
            }

            private static int CompareOid(int[] a, int[] b)
            {
                for (int i = 0; i < a.Length && i < b.Length; i++)
                    if (a[i] != b[i])
                        return a[i].CompareTo(b[i]);
                return a.Length.CompareTo(b.Length);
            }

            // hrDeviceIndex of the first device typed hrDevicePrinter.
            public string PrinterDeviceIndex()
            {
                return Rows("1.3.6.1.2.1.25.3.2.1.2").FirstOrDefault(i => values["1.3.6.1.2.1.25.3.2.1.2." + i].Data as string == "1.3.6.1.2.1.25.3.1.5") ?? "1";
            }

            // ifPhysAddress of the interface holding the device's address, else the first non-empty one.
            public string MacAddress(string ip)
            {
                byte[] mac = null;
                if (Number("1.3.6.1.2.1.4.20.1.2." + ip) is int ifIndex && values.TryGetValue("1.3.6.1.2.1.2.2.1.6." + ifIndex, out Variable v))
                    mac = v.Data as byte[];
                mac = mac?.Length > 0 ? mac : Rows("1.3.6.1.2.1.2.2.1.6").Select(i => values["1.3.6.1.2.1.2.2.1.6." + i].Data as byte[]).FirstOrDefault(b => b?.Length > 0);
                return mac == null ? null : string.Join(":", mac.Select(b => b.ToString("X2")));
            }

            // hrPrinterStatus: 1 other (a sleeping printer reports it), 3 idle, 4 printing, 5 warmup.
            public IMVDeviceStatus Status()
            {
                int? printerStatus = Number("1.3.6.1.2.1.25.3.5.1.1." + PrinterDeviceIndex());
                int? upTime = Number("1.3.6.1.2.1.1.3.0");
                const string alert = "1.3.6.1.2.1.43.18.1.1.";
                return new MVDeviceStatus
                {
                    DeviceStatus = printerStatus == 3 || printerStatus == 5 ? "Ready" : printerStatus == 4 ? "Job" : printerStatus == 1 ? "Sleep" : "Unknown",
                    PrinterStatus = printerStatus == 1 ? "PrinterSleepMode" : null,
                    SysUpTime = upTime.HasValue ? TimeSpan.FromMilliseconds(upTime.Value * 10.0) : (TimeSpan?)null,
                    EntriesFull = Rows(alert + "7").Select(i => new MVAlertEntry
                    {
                        SeverityLevel = Number(alert + "2." + i),
                        TrainingLevel = Number(alert + "3." + i),
                        Group = Number(alert + "4." + i),
                        GroupIndex = Number(alert + "5." + i),
                        Location = Number(alert + "6." + i),
                        Code = Number(alert + "7." + i),
                        Description = Text(alert + "8." + i)
                    }).ToArray()
                };
            }

            // prtMarkerSuppliesTable; the level is turned into percent of the maximum where both are known.
            public IEnumerable<IMVConsumable> Consumables()
            {
                const string supply = "1.3.6.1.2.1.43.11.1.1.";
                return Rows(supply + "5").Select(i =>
                {
                    int? level = Number(supply + "9." + i);
                    int? max = Number(supply + "8." + i);
                    int? colorant = Number(supply + "3." + i);
                    return (IMVConsumable)new MVConsumable
                    {
                        Type = Number(supply + "5." + i) ?? 1,
                        Level = level >= 0 && max > 0 ? level * 100 / max : level,
                        Description = Text(supply + "6." + i),
                        Color = colorant > 0 ? Text("1.3.6.1.2.1.43.12.1.1.4." + i.Split('.')[0] + "." + colorant) : null
                    };
                }).ToList();
            }

            private ColorTypeCounters ColorTypes(int function)
            {
                var c = new ColorTypeCounters
                {
                    Pages = Number(Counters + function + ".1.0"),
                    Mono_Pages = Number(Counters + function + ".2.0"),
                    Color_Pages = Number(Counters + function + ".3.0"),
                    FullColor_Pages = Number(Counters + function + ".4.0"),
                    TwoColor_Pages = Number(Counters + function + ".5.0"),
                    SingleColor_Pages = Number(Counters + function + ".6.0")
                };
                return (c.Pages ?? c.Mono_Pages ?? c.Color_Pages ?? c.FullColor_Pages ?? c.TwoColor_Pages ?? c.SingleColor_Pages) != null ? c : null;
            }

            private FunctionCounters Function(int function, ColorTypeCounters fallback = null)
            {
                ColorTypeCounters colorTypes = ColorTypes(function) ?? fallback;
                QualityTypeCounters quality = function != 5 ? null : new QualityTypeCounters
                {
                    Level1_Color_Pages = Number(Counters + "16.1.0"),
                    Level2_Color_Pages = Number(Counters + "16.2.0"),
                    Level3_Color_Pages = Number(Counters + "16.3.0")
                };
                return colorTypes == null ? null : new FunctionCounters { ColorTypes = colorTypes, QualityTypes = quality };
            }

            private int? Single(int function, int index)
            {
                return Number(Counters + function + "." + index + ".0");
            }

            public IMVCounterSet CounterSet()
            {
                // Without the per-function counters, the total is the marker's life count.
                int? lifeCount = Number("1.3.6.1.2.1.43.10.2.1.4.1.1");
                ColorTypeCounters large = ColorTypes(11);
                return new MVCounterSet
                {
                    Function_Copy = Function(1),
                    Function_Printer = Function(2),
                    Function_Fax = ColorTypes(3),
                    Function_Other = ColorTypes(4),
                    Function_Total = Function(5, lifeCount.HasValue ? new ColorTypeCounters { Pages = lifeCount } : null),
                    Scanned = (ColorTypes(6) ?? ColorTypes(7) ?? ColorTypes(8) ?? ColorTypes(9)) == null ? null
                        : new ScannedCounters { Copier = ColorTypes(6), Fax = ColorTypes(7), Other = ColorTypes(8), Total = ColorTypes(9) },
                    DuplexCounters = (Single(10, 1) ?? Single(10, 2) ?? Single(10, 3)) == null ? null
                        : new DuplexCounters { Duplex = Single(10, 1), LargeDuplex = Single(10, 2), DoubleClick = Single(10, 3) },
                    Other = new OtherCounters
                    {
                        DoubleClick = ColorTypes(12),
                        Develop = ColorTypes(13),
                        Staple = Single(18, 1),
                        FaxSend = Single(18, 2),
                        FaxReceived = Single(18, 3),
                        Configuration = Single(18, 4),
                        LinearFeet = Single(18, 5)
                    },
                    Usage = new UsageCounters
                    {
                        Print = ColorTypes(14),
                        Scan = ColorTypes(15),
                        ColorCategory = new ColorCategoryCounters { Professional = Single(17, 1), ProfessionalAccent = Single(17, 2), Office = Single(17, 3), OfficeAccent = Single(17, 4) }
                    },
                    PaperSize = large == null ? new List<IPaperSizeEntry>() : new List<IPaperSizeEntry> { new PaperSizeEntry { PaperSize = "Large", ColorTypes = large } }
                };
            }
        }
    }
}
