/*
 * Flat record of one device's toner state: per-container levels, unknown-level flags, toner names
 * and indices, and a block of usage statistics. The statistics repeat one pattern across four
 * sources (Copy, Fax, Printer and Total). Within each source Black is split into Color, Monochrome
 * and Total, and Cyan, Magenta and Yellow follow, each as an Avg and Usage pair. Every member
 * except the two DateTime ones is nullable, so null marks a value the record does not carry, which
 * is different from zero.
 */
using System;

namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>
    /// Latest toner levels and coverage of a device ("DeviceToners" row).
    /// </summary>
    public class TonersGateway
    {
        /// <summary>
        /// Added and DateAdded are non-nullable DateTime, so an unset one reads as
        /// DateTime.MinValue rather than null; the class keeps them as two independent values.
        /// </summary>
        public DateTime Added { get; set; }

        public DateTime DateAdded { get; set; }

        /// <summary>
        /// Level of the black toner; null means no value was supplied, which is not the same as a
        /// reading of 0.
        /// </summary>
        public int? Black { get; set; }

        public int? Cyan { get; set; }

        public int? Magenta { get; set; }

        public int? Yellow { get; set; }

        /// <summary>
        /// Waste holds a level like the four colours, but it has no unknown flag and no toner index
        /// below.
        /// </summary>
        public int? Waste { get; set; }

        /// <summary>
        /// Nullable, so a record can leave the colour capability undetermined instead of saying
        /// true or false.
        /// </summary>
        public bool? IsColor { get; set; }

        /// <summary>
        /// Each IsTonerUnknown flag pairs with the level of the same colour; nothing in this class
        /// keeps a flag and its level consistent.
        /// </summary>
        public bool? IsTonerUnknownBlack { get; set; }

        public bool? IsTonerUnknownCyan { get; set; }

        public bool? IsTonerUnknownMagenta { get; set; }

        public bool? IsTonerUnknownYellow { get; set; }

        /// <summary>
        /// Names exist for all five containers, Waste included.
        /// </summary>
        public string BlackTonerName { get; set; }

        public string CyanTonerName { get; set; }

        public string MagentaTonerName { get; set; }

        public string YellowTonerName { get; set; }

        public string WasteTonerName { get; set; }

        /// <summary>
        /// Indices exist only for the four colours and are int? here, while
        /// TonerInfo.CurentTonerIndex is short?.
        /// </summary>
        public int? BlackTonerIndex { get; set; }

        public int? CyanTonerIndex { get; set; }

        public int? MagentaTonerIndex { get; set; }

        public int? YellowTonerIndex { get; set; }

        /// <summary>
        /// The period bounds are long numbers, not DateTime like Added, and this class does not fix
        /// their unit.
        /// </summary>
        public long? PeriodStartDate { get; set; }

        public long? PeriodEndDate { get; set; }

        /// <summary>
        /// From here on every statistic comes as an Avg and Usage pair, with Black split into
        /// Color, Monochrome and Total while the other colours are not.
        /// </summary>
        public long? CopyBlackColorAvg { get; set; }

        public long? CopyBlackColorUsage { get; set; }

        public long? CopyBlackMonochromeAvg { get; set; }

        public long? CopyBlackMonochromeUsage { get; set; }

        public long? CopyBlackTotalAvg { get; set; }

        public long? CopyBlackTotalUsage { get; set; }

        public long? CopyCyanAvg { get; set; }

        public long? CopyCyanUsage { get; set; }

        public long? CopyMagentaAvg { get; set; }

        public long? CopyMagentaUsage { get; set; }

        public long? CopyYellowAvg { get; set; }

        public long? CopyYellowUsage { get; set; }

        /// <summary>
        /// The Fax block mirrors the Copy block member for member.
        /// </summary>
        public long? FaxBlackColorAvg { get; set; }

        public long? FaxBlackColorUsage { get; set; }

        public long? FaxBlackMonochromeAvg { get; set; }

        public long? FaxBlackMonochromeUsage { get; set; }

        public long? FaxBlackTotalAvg { get; set; }

        public long? FaxBlackTotalUsage { get; set; }

        public long? FaxCyanAvg { get; set; }

        public long? FaxCyanUsage { get; set; }

        public long? FaxMagentaAvg { get; set; }

        public long? FaxMagentaUsage { get; set; }

        public long? FaxYellowAvg { get; set; }

        public long? FaxYellowUsage { get; set; }

        /// <summary>
        /// The Printer block has the same shape as the Copy and Fax blocks.
        /// </summary>
        public long? PrinterBlackColorAvg { get; set; }

        public long? PrinterBlackColorUsage { get; set; }

        public long? PrinterBlackMonochromeAvg { get; set; }

        public long? PrinterBlackMonochromeUsage { get; set; }

        public long? PrinterBlackTotalAvg { get; set; }

        public long? PrinterBlackTotalUsage { get; set; }

        public long? PrinterCyanAvg { get; set; }

        public long? PrinterCyanUsage { get; set; }

        public long? PrinterMagentaAvg { get; set; }

        public long? PrinterMagentaUsage { get; set; }

        public long? PrinterYellowAvg { get; set; }

        public long? PrinterYellowUsage { get; set; }

        /// <summary>
        /// The Total block has the same shape; the class does not compute it from the Copy, Fax and
        /// Printer values, so whatever fills the record must set it directly.
        /// </summary>
        public long? TotalBlackColorAvg { get; set; }

        public long? TotalBlackColorUsage { get; set; }

        public long? TotalBlackMonochromeAvg { get; set; }

        public long? TotalBlackMonochromeUsage { get; set; }

        public long? TotalBlackTotalAvg { get; set; }

        public long? TotalBlackTotalUsage { get; set; }

        public long? TotalCyanAvg { get; set; }

        public long? TotalCyanUsage { get; set; }

        public long? TotalMagentaAvg { get; set; }

        public long? TotalMagentaUsage { get; set; }

        public long? TotalYellowAvg { get; set; }

        public long? TotalYellowUsage { get; set; }
    }
}
