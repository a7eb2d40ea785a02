// Stand-in for MpsMonitor.Mvl (not served on NuGet), written for SyreVo: page counters as read from the printer.
using System.Collections.Generic;
using MpsMonitor.Mvl.Definition.IMVInternal;

namespace MpsMonitor.Mvl.Jalrovik.Dtos
{
    public class ColorTypeCounters
    {
        public int? Pages { get; set; }

        public int? Mono_Pages { get; set; }

        public int? Color_Pages { get; set; }

        public int? FullColor_Pages { get; set; }

        public int? TwoColor_Pages { get; set; }

        public int? SingleColor_Pages { get; set; }
    }

    public class QualityTypeCounters
    {
        public int? Level1_Color_Pages { get; set; }

        public int? Level2_Color_Pages { get; set; }

        public int? Level3_Color_Pages { get; set; }
    }

    public class FunctionCounters
    {
        public ColorTypeCounters ColorTypes { get; set; }

        public QualityTypeCounters QualityTypes { get; set; }
    }

    public class ScannedCounters
    {
        public ColorTypeCounters Copier { get; set; }

        public ColorTypeCounters Fax { get; set; }

        public ColorTypeCounters Other { get; set; }

        public ColorTypeCounters Total { get; set; }
    }

    public class DuplexCounters
    {
        public int? Duplex { get; set; }

        public int? LargeDuplex { get; set; }

        public int? DoubleClick { get; set; }
    }

    public class OtherCounters
    {
        public ColorTypeCounters DoubleClick { get; set; }

        public ColorTypeCounters Develop { get; set; }

        public int? Staple { get; set; }

        public int? FaxSend { get; set; }

        public int? FaxReceived { get; set; }

        public int? Configuration { get; set; }

        public int? LinearFeet { get; set; }
    }

    public class ColorCategoryCounters
    {
        public int? Professional { get; set; }

        public int? ProfessionalAccent { get; set; }

        public int? Office { get; set; }

        public int? OfficeAccent { get; set; }
    }

    public class UsageCounters
    {
        public ColorTypeCounters Print { get; set; }

        public ColorTypeCounters Scan { get; set; }

        public ColorCategoryCounters ColorCategory { get; set; }
    }

    public class PaperSizeEntry : IPaperSizeEntry
    {
        public string PaperSize { get; set; }

        public ColorTypeCounters ColorTypes { get; set; }
    }

    public class MVCounterSet : IMVCounterSet_V3
    {
        public FunctionCounters Function_Copy { get; set; }

        public FunctionCounters Function_Printer { get; set; }

        public ColorTypeCounters Function_Fax { get; set; }

        public ColorTypeCounters Function_Other { get; set; }

        public FunctionCounters Function_Total { get; set; }

        public ScannedCounters Scanned { get; set; }

        public DuplexCounters DuplexCounters { get; set; }

        public OtherCounters Other { get; set; }

        public UsageCounters Usage { get; set; }

        public IEnumerable<IPaperSizeEntry> PaperSize { get; set; }
    }
}
