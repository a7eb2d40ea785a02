/*
 * Holds one reading of a device's page counters, stamped with Added. Every counter is a nullable
 * long, so a counter that was not filled in stays null instead of reading as zero; Added is not
 * nullable and reads as DateTime.MinValue when unset. Counters are grouped by function (copier,
 * printer, fax, duplex, pages per sheet), then by paper size with the same six color splits for
 * each size, then by scan, totals, large, other and usage groups. The class only holds values: it
 * neither computes totals nor checks that parts add up to a sum.
 */
using System;

namespace OBROVIK.Utility.DomainModel.Device
{
    /// <summary>
    /// Latest counters of a device ("DeviceCounter" row).
    /// </summary>
    public class DeviceCountersGateway
    {
        public DateTime Added { get; set; }

        /// <summary>
        /// These three have the same names and types as DeviceLifeCounters, so values can be copied
        /// between the two one to one.
        /// </summary>
        public long? TotalTotal { get; set; }

        public long? LifeCountTotal { get; set; }

        public long? ColorLifeCountTotal { get; set; }

        /// <summary>
        /// Copier counters by color mode, with CopierSum beside them; nothing here checks that the
        /// sum matches the parts.
        /// </summary>
        public long? CopierFullColor { get; set; }

        public long? CopierSingleColor { get; set; }

        public long? CopierBlackAndWhite { get; set; }

        public long? CopierSum { get; set; }

        public long? CopierTwoColor { get; set; }

        public long? CopierTotalScaned { get; set; }

        /// <summary>
        /// Printer counters use the same color split as the copier ones, without a scan counter.
        /// </summary>
        public long? PrinterFullColor { get; set; }

        public long? PrinterBlackAndWhite { get; set; }

        public long? PrinterSingleColor { get; set; }

        public long? PrinterSum { get; set; }

        public long? PrinterTwoColor { get; set; }

        /// <summary>
        /// Fax counters have no color split other than black and white.
        /// </summary>
        public long? FaxBlackAndWhite { get; set; }

        public long? FaxSum { get; set; }

        public long? FaxTotal { get; set; }

        public long? FaxTotalScaned { get; set; }

        public long? OtherTotalScaned { get; set; }

        /// <summary>
        /// Duplex counters from one-sided through DuplexDoubleClick; each is stored as given,
        /// independent of the others.
        /// </summary>
        public long? DuplexOneSided { get; set; }

        public long? DuplexTwoSided { get; set; }

        public long? DuplexTotal { get; set; }

        public long? DuplexLarge { get; set; }

        public long? DuplexDoubleClick { get; set; }

        /// <summary>
        /// Pages-per-sheet counters for one, two and four in one.
        /// </summary>
        public long? OneInOneTotal { get; set; }

        public long? TwoInOneTotal { get; set; }

        public long? FourInOneTotal { get; set; }

        /// <summary>
        /// From here each paper size has six counters in the same order: full color, black and
        /// white, single color, then full color high, middle and low. A new size needs all six to
        /// keep the pattern.
        /// </summary>
        public long? A3FullColor { get; set; }

        public long? A3BlackAndWhite { get; set; }

        public long? A3SingleColor { get; set; }

        public long? A3FullColorHigh { get; set; }

        public long? A3FullColorMiddle { get; set; }

        public long? A3FullColorLow { get; set; }

        public long? B4FullColor { get; set; }

        public long? B4BlackAndWhite { get; set; }

        public long? B4SingleColor { get; set; }

        public long? B4FullColorHigh { get; set; }

        public long? B4FullColorMiddle { get; set; }

        public long? B4FullColorLow { get; set; }

        public long? A4FullColor { get; set; }

        public long? A4BlackAndWhite { get; set; }

        public long? A4SingleColor { get; set; }

        public long? A4FullColorHigh { get; set; }

        public long? A4FullColorMiddle { get; set; }

        public long? A4FullColorLow { get; set; }

        public long? B5FullColor { get; set; }

        public long? B5BlackAndWhite { get; set; }

        public long? B5SingleColor { get; set; }

        public long? B5FullColorHigh { get; set; }

        public long? B5FullColorMiddle { get; set; }

        public long? B5FullColorLow { get; set; }

        public long? A5FullColor { get; set; }

        public long? A5BlackAndWhite { get; set; }

        public long? A5SingleColor { get; set; }

        public long? A5FullColorHigh { get; set; }

        public long? A5FullColorMiddle { get; set; }

        public long? A5FullColorLow { get; set; }

        public long? FolioFullColor { get; set; }

        public long? FolioBlackAndWhite { get; set; }

        public long? FolioSingleColor { get; set; }

        public long? FolioFullColorHigh { get; set; }

        public long? FolioFullColorMiddle { get; set; }

        public long? FolioFullColorLow { get; set; }

        public long? LedgerFullColor { get; set; }

        public long? LedgerBlackAndWhite { get; set; }

        public long? LedgerSingleColor { get; set; }

        public long? LedgerFullColorHigh { get; set; }

        public long? LedgerFullColorMiddle { get; set; }

        public long? LedgerFullColorLow { get; set; }

        public long? LegalFullColor { get; set; }

        public long? LegalBlackAndWhite { get; set; }

        public long? LegalSingleColor { get; set; }

        public long? LegalFullColorHigh { get; set; }

        public long? LegalFullColorMiddle { get; set; }

        public long? LegalFullColorLow { get; set; }

        public long? LetterFullColor { get; set; }

        public long? LetterBlackAndWhite { get; set; }

        public long? LetterSingleColor { get; set; }

        public long? LetterFullColorHigh { get; set; }

        public long? LetterFullColorMiddle { get; set; }

        public long? LetterFullColorLow { get; set; }

        public long? StatementFullColor { get; set; }

        public long? StatementBlackAndWhite { get; set; }

        public long? StatementSingleColor { get; set; }

        public long? StatementFullColorHigh { get; set; }

        public long? StatementFullColorMiddle { get; set; }

        public long? StatementFullColorLow { get; set; }

        /// <summary>
        /// Other1, Other2, Banner1 and Banner2 repeat the same six-counter pattern as the named
        /// sizes.
        /// </summary>
        public long? Other1FullColor { get; set; }

        public long? Other1BlackAndWhite { get; set; }

        public long? Other1SingleColor { get; set; }

        public long? Other1FullColorHigh { get; set; }

        public long? Other1FullColorMiddle { get; set; }

        public long? Other1FullColorLow { get; set; }

        public long? Other2FullColor { get; set; }

        public long? Other2BlackAndWhite { get; set; }

        public long? Other2SingleColor { get; set; }

        public long? Other2FullColorHigh { get; set; }

        public long? Other2FullColorMiddle { get; set; }

        public long? Other2FullColorLow { get; set; }

        public long? Banner1FullColor { get; set; }

        public long? Banner1BlackAndWhite { get; set; }

        public long? Banner1SingleColor { get; set; }

        public long? Banner1FullColorHigh { get; set; }

        public long? Banner1FullColorMiddle { get; set; }

        public long? Banner1FullColorLow { get; set; }

        public long? Banner2FullColor { get; set; }

        public long? Banner2BlackAndWhite { get; set; }

        public long? Banner2SingleColor { get; set; }

        public long? Banner2FullColorHigh { get; set; }

        public long? Banner2FullColorMiddle { get; set; }

        public long? Banner2FullColorLow { get; set; }

        /// <summary>
        /// High, middle and low splits of full color for copier and printer, listed apart from
        /// their function groups above.
        /// </summary>
        public long? CopierFullColorHigh { get; set; }

        public long? CopierFullColorMiddle { get; set; }

        public long? CopierFullColorLow { get; set; }

        public long? PrinterFullColorHigh { get; set; }

        public long? PrinterFullColorMiddle { get; set; }

        public long? PrinterFullColorLow { get; set; }

        /// <summary>
        /// Scan counters by destination (copier, fax, email, network), then overall scan totals.
        /// </summary>
        public long? ScannedCopierBlackAndWhite { get; set; }

        public long? ScannedCopierSum { get; set; }

        public long? ScannedFaxBlackAndWhite { get; set; }

        public long? ScannedFaxSum { get; set; }

        public long? ScannedEmailTotal { get; set; }

        public long? ScannedEmailBlackAndWhite { get; set; }

        public long? ScannedEmailSum { get; set; }

        public long? ScannedNetTotal { get; set; }

        public long? ScannedNetBlackAndWhite { get; set; }

        public long? ScannedNetSum { get; set; }

        public long? ScannedTotalBlackAndWhite { get; set; }

        public long? ScannedTotalSum { get; set; }

        /// <summary>
        /// TotalSum and the Result fields are stored as given; this class does not derive them from
        /// the counters above.
        /// </summary>
        public long? TotalScannedPagesResult { get; set; }

        public long? TotalCopierPagesResult { get; set; }

        public long? TotalPrintedPagesResult { get; set; }

        public long? TotalBlackWhiteResult { get; set; }

        public long? TotalSum { get; set; }

        public long? TotalFullColorResult { get; set; }

        public long? TotalTwoColor { get; set; }

        public long? TotalSingleColorResult { get; set; }

        /// <summary>
        /// Large counters with a total, a sum and a color split.
        /// </summary>
        public long? LargeTotal { get; set; }

        public long? LargeBlackAndWhite { get; set; }

        public long? LargeSum { get; set; }

        public long? LargeFullColor { get; set; }

        public long? LargeTwoColor { get; set; }

        public long? LargeSingleColor { get; set; }

        /// <summary>
        /// Other counters, then the OtherDoubleClick group with the same six fields and the shorter
        /// OtherDevelop group.
        /// </summary>
        public long? OtherTotal { get; set; }

        public long? OtherBlackAndWhite { get; set; }

        public long? OtherSum { get; set; }

        public long? OtherFullColor { get; set; }

        public long? OtherTwoColor { get; set; }

        public long? OtherSingleColor { get; set; }

        public long? OtherDoubleClickTotal { get; set; }

        public long? OtherDoubleClickBlackAndWhite { get; set; }

        public long? OtherDoubleClickSum { get; set; }

        public long? OtherDoubleClickFullColor { get; set; }

        public long? OtherDoubleClickTwoColor { get; set; }

        public long? OtherDoubleClickSingleColor { get; set; }

        public long? OtherDevelopTotal { get; set; }

        public long? OtherDevelopBlackAndWhite { get; set; }

        public long? OtherDevelopSum { get; set; }

        /// <summary>
        /// Usage counters for print with a full color split, and for scan with black and white
        /// only.
        /// </summary>
        public long? UsagePrintTotal { get; set; }

        public long? UsagePrintBlackAndWhite { get; set; }

        public long? UsagePrintSum { get; set; }

        public long? UsagePrintFullColor { get; set; }

        public long? UsagePrintTwoColor { get; set; }

        public long? UsagePrintSingleColor { get; set; }

        public long? UsageScanTotal { get; set; }

        public long? UsageScanBlackAndWhite { get; set; }

        public long? UsageScanSum { get; set; }

        /// <summary>
        /// TotalLow, TotalMiddle and TotalHigh carry no function prefix, unlike the per-function
        /// high, middle and low counters.
        /// </summary>
        public long? TotalLow { get; set; }

        public long? TotalMiddle { get; set; }

        public long? TotalHigh { get; set; }

        /// <summary>
        /// Usage totals for professional and office, each with an accent variant.
        /// </summary>
        public long? UsageProfessionalTotal { get; set; }

        public long? UsageProfessionalAccentTotal { get; set; }

        public long? UsageOfficeTotal { get; set; }

        public long? UsageOfficeAccentTotal { get; set; }

        /// <summary>
        /// Single totals for staples, configuration, linear feet, and fax sent and received.
        /// </summary>
        public long? OtherStapleTotal { get; set; }

        public long? OtherConfigurationTotal { get; set; }

        public long? OtherLinearFeetTotal { get; set; }

        public long? OtherFaxSendTotal { get; set; }

        public long? OtherFaxReceiveTotal { get; set; }
    }
}
