/*
 * Builds a PostCountersRequest from a DeviceCountersGateway snapshot by turning nullable long
 * counters into nullable uint fields, grouped into accounting sections plus a life-counter block.
 * Each section builder returns null when every source value it reads is null, so a section with no
 * data is left out of the request instead of being sent as an empty object. Conversions go through
 * LongToUInt32, which yields null for null or out-of-range input; the exceptions are the
 * black_and_white and low fields, which use LongToInt32NotNull and fall back to 0. Construct is
 * virtual, so subclasses can change how the sections are put together.
 */
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface;
using System;

namespace SyreVo.Worker.EvriZa.Services.Abstract
{
    /// <summary>
    /// Abstract so that a concrete service can inherit it, although it declares no abstract members
    /// and keeps no state except the logger.
    /// </summary>
    public abstract class PostCounterRequestConstructor
    {
        /// <summary>
        /// Lazy instance for logger interface
        /// </summary>
        private readonly Lazy<ILogger<TmmsIntegrationService>> _lazyLogger =
          IoC.Instance().GetLazy<ILogger<TmmsIntegrationService>>();
        /// <summary>
        /// Log entries go under the TmmsIntegrationService category; the logger is resolved from
        /// the container the first time it is needed.
        /// </summary>
        private ILogger<TmmsIntegrationService> _logger => _lazyLogger.Value;

        /// <summary>
        ///  Build counter request accodring to rovided data
        /// </summary>
        /// <param name="counters">Device counters</param>
        /// <returns></returns>
        public virtual PostCountersRequest Construct(DeviceCountersGateway counters)
        {
            // Build and fill accounting counters
            AccountingCounter accounting = new AccountingCounter()
            {
                AccountingPrintTotalCounter = GetAccountingPrintTotalCounter(counters.TotalTotal),
                AccountingWritingCounter = GetAccountingWritingCounter(counters),
                AccountingReadingCounter = GetAccountingReadingCounter(counters),
                AccountingPrintPaperSizeCounter = GetAccountingPrintPaperSizeCounter(counters),
                AccountingColorCoverageCounter = GetAccountingColorCoverageCounter(counters)
            };

            // Build and life counters
            DeviceLifeCounter deviceLifeCounter = new DeviceLifeCounter()
            {
                counter = LongToUInt32( counters.LifeCountTotal ),
                color_counter = LongToUInt32 ( counters.ColorLifeCountTotal )
            };
            
            // counters must not be null, because every builder reads its properties directly.
            // Unlike the accounting sections, the life-counter block is always created; when both
            // life totals are null or out of range, both of its fields are simply null.
            PostCountersRequest postCountersRequest = new PostCountersRequest()
            {
                AllCounterDetails = new AllCounterDetails()
                {
                     // Gather all counters together
                    AccountingCounter = accounting,
                    DeviceLifeCounter = deviceLifeCounter,
                }
            };

            return postCountersRequest;
        }

        /// <summary>
        /// Conver the Long NUllavle type to the UInt32 sefety
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        private uint LongToInt32NotNull(long? num)
        {
            // Used where the target field needs a plain number rather than a nullable one. Null
            // gives 0, and a value below 0 or above 4294967295 is logged and gives 0, so -5 and
            // 5000000000 both become 0.
            try
            {
                return num != null ? Convert.ToUInt32(num) : 0;
            }
            catch (OverflowException e)
            {
                _logger.LogError(string.Format("LongToUint() overflow exception, value = {0}, ex [{1}]", num, e));
                return 0;
            }
            catch (Exception e)
            {

                _logger.LogError(string.Format("LongToUint() handled exception on convertation, value = {0}, ex [{1}]", num, e));
                return 0;
            }
        }
        
        /// <summary>
        /// Transform long to unit32, secure about OverflowExceprion and Null value cases
        /// </summary>
        /// <param name="num">Initial value</param>
        /// <returns>Transformed value</returns>
        protected uint? LongToUInt32(long? num)
        {
            // Keeps a missing counter missing by mapping null to null. An out-of-range value such
            // as -1 or 5000000000 is logged and also returns null, so downstream it looks the same
            // as a counter that was never reported.
            try
            {
                // The cast to uint? gives both branches of the conditional the same type, so null
                // can be returned directly.
                return num != null ? (uint?)Convert.ToUInt32(num) : null;
            }
            catch (OverflowException e)
            {
                _logger.LogError(string.Format("LongToUint() overflow exception, value = {0}, ex [{1}]", num, e));
                return null;
            }
            catch (Exception e)
            {

                // Any other conversion error is handled the same way as an overflow: it is logged
                // and mapped to null.
                _logger.LogError(string.Format("LongToUint() handled exception on convertation, value = {0}, ex [{1}]", num, e));
                return null;
            }
        }

        #region accounting counter

               

        protected AccountingPrintTotalCounter GetAccountingPrintTotalCounter(long? totalTotalCounter)
        {
            // Example: 120 yields a counter object holding 120, while null or 5000000000 both
            // produce null here, so no total-counter object is built.
            uint? _totalTotalCounter = LongToUInt32(totalTotalCounter);
            return _totalTotalCounter != null ? new AccountingPrintTotalCounter() { Counter = _totalTotalCounter.Value } : null;
        }
        
        /// <summary>
        /// Collects high, middle and low coverage for each of the 14 paper sizes; a size whose
        /// three values are all null becomes a null entry.
        /// </summary>
        protected AccountingColorCoveragePaperSizeCounter GetAccountingColorCoveragePaperSizeCounter
            (DeviceCountersGateway counters)
        {
            AccountingColorCoveragePaperSizeCounter accountingWritingCounter = new AccountingColorCoveragePaperSizeCounter()
            {
                accounting_print_a3_counter = GetAccountingColorCoverageCounterColor(counters.A3FullColorHigh, counters.A3FullColorMiddle, counters.A3FullColorLow),
                accounting_print_b4_counter = GetAccountingColorCoverageCounterColor(counters.B4FullColorHigh, counters.B4FullColorMiddle, counters.B4FullColorLow),
                accounting_print_a4_counter = GetAccountingColorCoverageCounterColor(counters.A4FullColorHigh, counters.A4FullColorMiddle, counters.A4FullColorLow),
                accounting_print_b5_counter = GetAccountingColorCoverageCounterColor(counters.B5FullColorHigh, counters.B5FullColorMiddle, counters.B5FullColorLow),
                accounting_print_a5_counter = GetAccountingColorCoverageCounterColor(counters.A5FullColorHigh, counters.A5FullColorMiddle, counters.A5FullColorLow),
                accounting_print_folio_counter = GetAccountingColorCoverageCounterColor(counters.FolioFullColorHigh, counters.FolioFullColorMiddle, counters.FolioFullColorLow),
                accounting_print_ledger_counter = GetAccountingColorCoverageCounterColor(counters.LedgerFullColorHigh, counters.LedgerFullColorMiddle, counters.LedgerFullColorLow),
                accounting_print_legal_counter = GetAccountingColorCoverageCounterColor(counters.LegalFullColorHigh, counters.LegalFullColorMiddle, counters.LegalFullColorLow),
                accounting_print_letter_counter = GetAccountingColorCoverageCounterColor(counters.LetterFullColorHigh, counters.LetterFullColorMiddle, counters.LetterFullColorLow),
                accounting_print_statement_counter = GetAccountingColorCoverageCounterColor(counters.StatementFullColorHigh, counters.StatementFullColorMiddle, counters.StatementFullColorLow),
                accounting_print_other1_counter = GetAccountingColorCoverageCounterColor(counters.Other1FullColorHigh, counters.Other1FullColorMiddle, counters.Other1FullColorLow),
                accounting_print_other2_counter = GetAccountingColorCoverageCounterColor(counters.Other2FullColorHigh, counters.Other2FullColorMiddle, counters.Other2FullColorLow),
                accounting_print_banner1_counter = GetAccountingColorCoverageCounterColor(counters.Banner1FullColorHigh, counters.Banner1FullColorMiddle, counters.Banner1FullColorLow),
                accounting_print_banner2_counter = GetAccountingColorCoverageCounterColor(counters.Banner2FullColorHigh, counters.Banner2FullColorMiddle, counters.Banner2FullColorLow),

            };
            // The whole block is null only when all 14 size entries are null. If even one size has
            // data, the object is kept and the other sizes stay null inside it.
            return accountingWritingCounter.accounting_print_a3_counter == null && accountingWritingCounter.accounting_print_b4_counter == null
                    && accountingWritingCounter.accounting_print_a4_counter == null && accountingWritingCounter.accounting_print_b5_counter == null
                    && accountingWritingCounter.accounting_print_a5_counter == null && accountingWritingCounter.accounting_print_ledger_counter == null
                    && accountingWritingCounter.accounting_print_folio_counter == null && accountingWritingCounter.accounting_print_legal_counter == null
                    && accountingWritingCounter.accounting_print_letter_counter == null && accountingWritingCounter.accounting_print_statement_counter == null
                    && accountingWritingCounter.accounting_print_other1_counter == null && accountingWritingCounter.accounting_print_other2_counter == null
                    && accountingWritingCounter.accounting_print_banner1_counter == null && accountingWritingCounter.accounting_print_banner2_counter == null
                   ? null : accountingWritingCounter;
        }

        protected AccountingReadingCounter GetAccountingReadingCounter(DeviceCountersGateway counters)
        {
            // Returns null only when all three scan totals are null. Otherwise each present total
            // is converted and the missing ones stay null; for example, fax 10 with the others
            // null gives fax 10, copy null and other null.
            if (counters.FaxTotalScaned == null && counters.CopierTotalScaned == null && counters.OtherTotalScaned == null)
                return null;

            AccountingReadingCounter accountingReadingCounter = new AccountingReadingCounter()
            {
                accounting_scan_fax_counter = LongToUInt32(counters.FaxTotalScaned),
                accounting_scan_copy_counter = LongToUInt32(counters.CopierTotalScaned),
                accounting_scan_other_counter = LongToUInt32(counters.OtherTotalScaned)
            };
            return accountingReadingCounter;
        }

        protected AccountingPrintPaperSizeCounter GetAccountingPrintPaperSizeCounter(DeviceCountersGateway counters)
        {
            // Each paper size gets full-color, black-and-white and single-color counts through
            // GetAccountingColorModeCounter, which returns null for a size with none of the three.
            AccountingPrintPaperSizeCounter accountingWritingCounter = new AccountingPrintPaperSizeCounter()
            {
                accounting_print_a3_counter = GetAccountingColorModeCounter(counters.A3FullColor, counters.A3BlackAndWhite, counters.A3SingleColor),
                accounting_print_b4_counter = GetAccountingColorModeCounter(counters.B4FullColor, counters.B4BlackAndWhite, counters.B4SingleColor),
                accounting_print_a4_counter = GetAccountingColorModeCounter(counters.A4FullColor, counters.A4BlackAndWhite, counters.A4SingleColor),
                accounting_print_b5_counter = GetAccountingColorModeCounter(counters.B5FullColor, counters.B5BlackAndWhite, counters.B5SingleColor),
                accounting_print_a5_counter = GetAccountingColorModeCounter(counters.A5FullColor, counters.A5BlackAndWhite, counters.A5SingleColor),
                accounting_print_ledger_counter = GetAccountingColorModeCounter(counters.LedgerFullColor, counters.LedgerBlackAndWhite, counters.LedgerSingleColor),
                accounting_print_folio_counter = GetAccountingColorModeCounter(counters.FolioFullColor, counters.FolioBlackAndWhite, counters.FolioSingleColor),
                accounting_print_legal_counter = GetAccountingColorModeCounter(counters.LegalFullColor, counters.LegalBlackAndWhite, counters.LegalSingleColor),
                accounting_print_letter_counter = GetAccountingColorModeCounter(counters.LetterFullColor, counters.LetterBlackAndWhite, counters.LetterSingleColor),
                accounting_print_statement_counter = GetAccountingColorModeCounter(counters.StatementFullColor, counters.StatementBlackAndWhite, counters.StatementSingleColor),
                accounting_print_other1_counter = GetAccountingColorModeCounter(counters.Other1FullColor, counters.Other1BlackAndWhite, counters.Other1SingleColor),
                accounting_print_other2_counter = GetAccountingColorModeCounter(counters.Other2FullColor, counters.Other2BlackAndWhite, counters.Other2SingleColor),
                accounting_print_banner1_counter = GetAccountingColorModeCounter(counters.Banner1FullColor, counters.Banner1BlackAndWhite, counters.Banner1SingleColor),
                accounting_print_banner2_counter = GetAccountingColorModeCounter(counters.Banner2FullColor, counters.Banner2BlackAndWhite, counters.Banner2SingleColor),
            };
            // Follows the same all-null rule as the coverage size block: the result is null only
            // if none of the 14 sizes had any of its three values.
            return accountingWritingCounter.accounting_print_a3_counter == null && accountingWritingCounter.accounting_print_b4_counter == null
                    && accountingWritingCounter.accounting_print_a4_counter == null && accountingWritingCounter.accounting_print_b5_counter == null
                    && accountingWritingCounter.accounting_print_a5_counter == null && accountingWritingCounter.accounting_print_ledger_counter == null
                    && accountingWritingCounter.accounting_print_folio_counter == null  && accountingWritingCounter.accounting_print_legal_counter == null
                     && accountingWritingCounter.accounting_print_letter_counter == null && accountingWritingCounter.accounting_print_statement_counter == null 
                    && accountingWritingCounter.accounting_print_other1_counter == null && accountingWritingCounter.accounting_print_other2_counter == null
                    && accountingWritingCounter.accounting_print_banner1_counter == null && accountingWritingCounter.accounting_print_banner2_counter == null
                    ? 
                    null : accountingWritingCounter;
        }

        protected AccountingWritingCounter GetAccountingWritingCounter(DeviceCountersGateway counters)
        {
            // The guard checks exactly the 11 source fields mapped below, so a non-null result
            // always has at least one of them present.
            if (counters.CopierFullColor == null 
                && counters.CopierSingleColor == null 
                && counters.PrinterFullColor == null 
                && counters.CopierBlackAndWhite == null 
                && counters.PrinterBlackAndWhite == null 
                && counters.FaxBlackAndWhite == null 
                && counters.DuplexOneSided ==null
                && counters.DuplexTwoSided == null
                && counters.OneInOneTotal == null
                && counters.TwoInOneTotal == null
                && counters.FourInOneTotal == null)
                return null;

            // Source fields that are null stay null after conversion; only the presence check
            // above decides whether the object exists at all.
            AccountingWritingCounter accountingWritingCounter = new AccountingWritingCounter()
            {
                accounting_print_fullcolor_copy_counter = LongToUInt32 (counters.CopierFullColor),
                accounting_print_single_color_copy_counter = LongToUInt32 ( counters.CopierSingleColor),
                accounting_print_color_printer_counter = LongToUInt32 ( counters.PrinterFullColor),
                accounting_print_black_and_white_copy_counter = LongToUInt32 ( counters.CopierBlackAndWhite),
                accounting_print_black_and_white_printer_counter = LongToUInt32 ( counters.PrinterBlackAndWhite),
                accounting_print_black_and_white_fax_counter = LongToUInt32 ( counters.FaxBlackAndWhite),
                accounting_print_duplex_1sided_counter = LongToUInt32 ( counters.DuplexOneSided),
                accounting_print_duplex_2sided_counter = LongToUInt32 ( counters.DuplexTwoSided),
                accounting_print_combine_none_counter = LongToUInt32 ( counters.OneInOneTotal),
                accounting_print_combine_2in1_counter =LongToUInt32 ( counters.TwoInOneTotal),
                accounting_print_combine_4in1_counter = LongToUInt32 ( counters.FourInOneTotal),
            };
            return accountingWritingCounter;
        }

        protected AccountingColorCoverageCounter GetAccountingColorCoverageCounter(DeviceCountersGateway counters)
        {
            // Combines copier and printer coverage with the per-size coverage block built by
            // GetAccountingColorCoveragePaperSizeCounter.
            AccountingColorCoverageCounter accountingColorCoverageCounter = new AccountingColorCoverageCounter()
            {
                full_color_copy = GetAccountingColorCoverageCounterColor(counters.CopierFullColorHigh, counters.CopierFullColorMiddle, counters.CopierFullColorLow),
                color_printer = GetAccountingColorCoverageCounterColor(counters.PrinterFullColorHigh, counters.PrinterFullColorMiddle, counters.PrinterFullColorLow),

                size_counter = GetAccountingColorCoveragePaperSizeCounter(counters)
            };

            // Null only when copier coverage, printer coverage and the size block are all null. In
            // that case Construct sets AccountingColorCoverageCounter to null.
            return accountingColorCoverageCounter.full_color_copy == null
             && accountingColorCoverageCounter.color_printer == null
             && accountingColorCoverageCounter.size_counter == null
                ? null : accountingColorCoverageCounter;
        }

        protected AccountingColorModeCounter GetAccountingColorModeCounter(long? color, long? blackAndWhite, long? singleColor) {
            // A mode entry is built when at least one of the three values is present. color and
            // single_color stay null when missing, but black_and_white is always a number; for
            // example, (5, null, null) gives color 5, black_and_white 0 and single_color null.
            if (color != null || blackAndWhite != null || singleColor != null)
                return new AccountingColorModeCounter() { color = LongToUInt32(color), black_and_white = LongToInt32NotNull(blackAndWhite), single_color = LongToUInt32(singleColor) };
            else return null;
        }

        protected AccountingColorCoverageCounterColor GetAccountingColorCoverageCounterColor(long? high, long? middle, long? low) {
            // The presence rule is the same as for the color-mode entry, but here low is the field
            // forced to a number. For example, (null, 3, null) gives high null, middle 3 and low
            // 0, and (null, null, null) gives no entry at all.
            if (high != null || middle != null || low != null)
                return new AccountingColorCoverageCounterColor() { high = LongToUInt32(high), middle = LongToUInt32(middle), low = LongToInt32NotNull(low) };
            else return null;
        }

        #endregion
    }
}
