// Stand-in for MpsMonitor.Mvl (not served on NuGet), written for SyreVo: the page-counter contracts
// (base set, scanned counters, duplex/usage/other counters and counters by paper size).
using System.Collections.Generic;
using MpsMonitor.Mvl.Jalrovik.Dtos;

namespace MpsMonitor.Mvl.Definition.IMVInternal
{
    public interface IMVCounterSet
    {
        FunctionCounters Function_Copy { get; }

        FunctionCounters Function_Printer { get; }

        ColorTypeCounters Function_Fax { get; }

        ColorTypeCounters Function_Other { get; }

        FunctionCounters Function_Total { get; }
    }

    public interface IMVCounterSet_V2 : IMVCounterSet
    {
        ScannedCounters Scanned { get; }
    }

    public interface IMVCounterSet_V3 : IMVCounterSet_V2
    {
        DuplexCounters DuplexCounters { get; }

        OtherCounters Other { get; }

        UsageCounters Usage { get; }

        IEnumerable<IPaperSizeEntry> PaperSize { get; }
    }

    public interface IPaperSizeEntry
    {
        string PaperSize { get; }

        ColorTypeCounters ColorTypes { get; }
    }
}
