/*
 * Builds the counter post request for devices handled as competitors from a gateway snapshot of
 * nullable counters. Only the general accounting section carries data; the accounting and device
 * life sections are sent as new empty objects. Each counter group becomes a sub-object built by
 * one overload of GetAccountingGeneralWriterCounter. A sub-object is null when none of its source
 * counters has a value, and a container is null when all its sub-objects are, so absent counters
 * produce nulls instead of filled objects. Every value passes through LongToUInt32 before
 * assignment.
 */
using SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface;
using OBROVIK.Utility.DomainModel.Device;

namespace SyreVo.Worker.EvriZa.Services.Counters
{
    public class CompetitorPostRequestConstructor : Abstract.PostCounterRequestConstructor
    {
        /// <summary>
        /// Calls the four section builders; any of them may return null, and the null is placed in
        /// the request as it is.
        /// </summary>
        public override PostCountersRequest Construct(DeviceCountersGateway counters)
        {
            return new PostCountersRequest
            {
                AllCounterDetails = new AllCounterDetails()
                {
                    AccountingCounter = new AccountingCounter(),
                    DeviceLifeCounter = new DeviceLifeCounter(),
                    AccountingGeneralCounter = new AccountingGeneralCounter
                    {
                        accounting_writing_counter = GetAccountingGeneralWriterCounter(counters),
                        accounting_reading_counter = GetAccountingGeneralReadingCounter(counters),
                        accounting_fax_counter = GetAccountingGeneralFaxCounter(counters),
                        accounting_extended_counter = GetAccountingGeneralExtendedCounter(counters),
                    }
                }
            };
        }

        private AccountingGeneralExtendedCounter GetAccountingGeneralExtendedCounter(DeviceCountersGateway counters)
        {
            // Ten counters feed this section; a value in any one of them, even zero, creates the
            // object, and the unset ones are still passed to LongToUInt32 as nulls.
            if (counters.TotalLow.HasValue || counters.TotalMiddle.HasValue || counters.TotalHigh.HasValue ||
                counters.UsageProfessionalTotal.HasValue || counters.UsageProfessionalAccentTotal.HasValue || counters.UsageOfficeTotal.HasValue || counters.UsageOfficeAccentTotal.HasValue ||
                counters.OtherStapleTotal.HasValue || counters.OtherConfigurationTotal.HasValue || counters.OtherLinearFeetTotal.HasValue)
            {
                // Low, middle and high totals fill the level 1, 2 and 3 page counters; the
                // Other-prefixed totals fill the staple, configuration and linear feet counters.
                return new AccountingGeneralExtendedCounter
                {
                    accounting_print_level1_pages_counter = LongToUInt32(counters.TotalLow),
                    accounting_print_level2_pages_counter = LongToUInt32(counters.TotalMiddle),
                    accounting_print_level3_pages_counter = LongToUInt32(counters.TotalHigh),
                    accounting_print_color_usage_professional_counter = LongToUInt32(counters.UsageProfessionalTotal),
                    accounting_print_color_usage_professional_accent_counter = LongToUInt32(counters.UsageProfessionalAccentTotal),
                    accounting_print_color_usage_office_counter = LongToUInt32(counters.UsageOfficeTotal),
                    accounting_print_color_usage_office_accent_counter = LongToUInt32(counters.UsageOfficeAccentTotal),
                    accounting_print_stapled_sets_counter = LongToUInt32(counters.OtherStapleTotal),
                    accounting_print_configration_counter = LongToUInt32(counters.OtherConfigurationTotal),
                    accounting_print_linear_feet_counter = LongToUInt32(counters.OtherLinearFeetTotal)
                };
            }
            // Reached only when all ten counters are null.
            return null;
        }

        private AccountingGeneralFaxCounter GetAccountingGeneralFaxCounter(DeviceCountersGateway counters)
        {
            // Built when either fax count exists: sent set to 5 with received unset still yields
            // an object, with its received field converted from null.
            if (counters.OtherFaxSendTotal.HasValue || counters.OtherFaxReceiveTotal.HasValue)
            {
                return new AccountingGeneralFaxCounter
                {
                    accounting_fax_sent_counter = LongToUInt32(counters.OtherFaxSendTotal),
                    accounting_fax_received_counter = LongToUInt32(counters.OtherFaxReceiveTotal)
                };
            }
            // Reached only when neither fax counter has a value.
            return null;
        }

        /// <summary>
        /// Six-value overload for the copy, printer, other and usage groups; it builds an object
        /// whenever at least one of its six inputs has a value.
        /// </summary>
        private AccountingGeneralCounterType GetAccountingGeneralWriterCounter(long? total, long? blackAndWhite, long? colorTotal, long? fullColor, long? twoColor, long? singleColor)
        {
            // HasValue, not the number, decides, so a counter reading 0 still creates the object.
            if (total.HasValue || blackAndWhite.HasValue || colorTotal.HasValue || fullColor.HasValue || twoColor.HasValue || singleColor.HasValue)
            {
                return new AccountingGeneralCounterType
                {
                    total = LongToUInt32(total),
                    black_and_white = LongToUInt32(blackAndWhite),
                    color_total = LongToUInt32(colorTotal),
                    full_color = LongToUInt32(fullColor),
                    two_color = LongToUInt32(twoColor),
                    single_color = LongToUInt32(singleColor),
                };
            }
            return null;
        }

        /// <summary>
        /// Seven-value overload that adds duplex, used only for the total, large and double-click
        /// groups.
        /// </summary>
        private AccountingGeneralCounterType GetAccountingGeneralWriterCounter(long? total, long? blackAndWhite, long? colorTotal, long? fullColor, long? twoColor, long? singleColor, long? duplex)
        {
            // Duplex alone is enough to create the object, for example a large group with only
            // DuplexLarge set.
            if (total.HasValue || blackAndWhite.HasValue || colorTotal.HasValue || fullColor.HasValue || twoColor.HasValue || singleColor.HasValue || duplex.HasValue)
            {
                return new AccountingGeneralCounterType
                {
                    total = LongToUInt32(total),
                    black_and_white = LongToUInt32(blackAndWhite),
                    color_total = LongToUInt32(colorTotal),
                    full_color = LongToUInt32(fullColor),
                    two_color = LongToUInt32(twoColor),
                    single_color = LongToUInt32(singleColor),
                    duplex = LongToUInt32(duplex),
                };
            }
            return null;
        }


        /// <summary>
        /// Three-value overload: only total, black and white and color total are set, so full, two
        /// and single color keep their defaults. It is used for the fax and developments print
        /// groups and for every scan group.
        /// </summary>
        private AccountingGeneralCounterType GetAccountingGeneralWriterCounter(long? total, long? blackAndWhite, long? colorTotal)
        {
            if (total.HasValue || blackAndWhite.HasValue || colorTotal.HasValue)
            {
                return new AccountingGeneralCounterType
                {
                    total = LongToUInt32(total),
                    black_and_white = LongToUInt32(blackAndWhite),
                    color_total = LongToUInt32(colorTotal)
                };
            }
            return null;
        }

        /// <summary>
        /// Overload resolution picks the builder by argument count: six values, seven with a duplex
        /// counter, or three. The Sum counters always land in color_total.
        /// </summary>
        private AccountingGeneralWriterCounter GetAccountingGeneralWriterCounter(DeviceCountersGateway counters)
        {
            // Copy and printer groups take their totals from TotalCopierPagesResult and
            // TotalPrintedPagesResult. The overall group takes its black and white and full color
            // values from the Result counters, while its total comes from TotalTotal.
            var accountingGeneralWriterCounter = new AccountingGeneralWriterCounter
            {
                accounting_print_copy_counter = GetAccountingGeneralWriterCounter(counters.TotalCopierPagesResult, counters.CopierBlackAndWhite,
                    counters.CopierSum, counters.CopierFullColor, counters.CopierTwoColor, counters.CopierSingleColor),

                accounting_print_printer_counter = GetAccountingGeneralWriterCounter(counters.TotalPrintedPagesResult, counters.PrinterBlackAndWhite,
                    counters.PrinterSum, counters.PrinterFullColor, counters.PrinterTwoColor, counters.PrinterSingleColor),

                accounting_print_fax_counter = GetAccountingGeneralWriterCounter(counters.FaxTotal, counters.FaxBlackAndWhite, counters.FaxSum),

                accounting_print_other_counter = GetAccountingGeneralWriterCounter(counters.OtherTotal, counters.OtherBlackAndWhite, counters.OtherSum,
                    counters.OtherFullColor, counters.OtherTwoColor, counters.OtherSingleColor),

                accounting_print_total_counter = GetAccountingGeneralWriterCounter(counters.TotalTotal, counters.TotalBlackWhiteResult, counters.TotalSum,
                    counters.TotalFullColorResult, counters.TotalTwoColor, counters.TotalSingleColorResult, counters.DuplexTotal),

                accounting_print_large_counter = GetAccountingGeneralWriterCounter(counters.LargeTotal, counters.LargeBlackAndWhite, counters.LargeSum,
                    counters.LargeFullColor, counters.LargeTwoColor, counters.LargeSingleColor, counters.DuplexLarge),

                accounting_print_double_click_counter = GetAccountingGeneralWriterCounter(counters.OtherDoubleClickTotal, counters.OtherDoubleClickBlackAndWhite,
                    counters.OtherDoubleClickSum, counters.OtherDoubleClickFullColor,
                    counters.OtherDoubleClickTwoColor, counters.OtherDoubleClickSingleColor, counters.DuplexDoubleClick),

                accounting_print_usage_counter = GetAccountingGeneralWriterCounter(counters.UsagePrintTotal, counters.UsagePrintBlackAndWhite,
                    counters.UsagePrintSum, counters.UsagePrintFullColor, counters.UsagePrintTwoColor, counters.UsagePrintSingleColor),

                accounting_print_developments_counter = GetAccountingGeneralWriterCounter(counters.OtherDevelopTotal, counters.OtherDevelopBlackAndWhite,
                    counters.OtherDevelopSum)
            };

            // The writer section is dropped when all nine groups came back null; with only
            // FaxTotal set to 12, the fax group exists and the section is kept.
            if (accountingGeneralWriterCounter.accounting_print_copy_counter == null &&
                accountingGeneralWriterCounter.accounting_print_printer_counter == null &&
                accountingGeneralWriterCounter.accounting_print_fax_counter == null &&
                accountingGeneralWriterCounter.accounting_print_other_counter == null &&
                accountingGeneralWriterCounter.accounting_print_total_counter == null &&
                accountingGeneralWriterCounter.accounting_print_large_counter == null &&
                accountingGeneralWriterCounter.accounting_print_double_click_counter == null &&
                accountingGeneralWriterCounter.accounting_print_usage_counter == null &&
                accountingGeneralWriterCounter.accounting_print_developments_counter == null)
            {
                return null;
            }

            // The returned object can still hold null groups beside filled ones; only the all-null
            // case is collapsed.
            return accountingGeneralWriterCounter;
        }

        /// <summary>
        /// Every scan group uses the three-value overload, so scan counters carry no color
        /// breakdown beyond color_total.
        /// </summary>
        private AccountingGeneralReadingCounter GetAccountingGeneralReadingCounter(DeviceCountersGateway counters)
        {
            // The scan total group reads TotalScannedPagesResult, while the copier and fax groups
            // read their TotalScaned counters.
            var accountingGeneralReadingCounter = new AccountingGeneralReadingCounter
            {
                accounting_scan_copy_counter = GetAccountingGeneralWriterCounter(counters.CopierTotalScaned,
                    counters.ScannedCopierBlackAndWhite, counters.ScannedCopierSum),

                accounting_scan_fax_counter = GetAccountingGeneralWriterCounter(counters.FaxTotalScaned,
                    counters.ScannedFaxBlackAndWhite, counters.ScannedFaxSum),

                accounting_scan_email_counter = GetAccountingGeneralWriterCounter(counters.ScannedEmailTotal,
                    counters.ScannedEmailBlackAndWhite, counters.ScannedEmailSum),

                accounting_scan_net_counter = GetAccountingGeneralWriterCounter(counters.ScannedNetTotal,
                    counters.ScannedNetBlackAndWhite, counters.ScannedNetSum),

                accounting_scan_total_counter = GetAccountingGeneralWriterCounter(counters.TotalScannedPagesResult,
                    counters.ScannedTotalBlackAndWhite, counters.ScannedTotalSum),

                accounting_scan_usage_counter = GetAccountingGeneralWriterCounter(counters.UsageScanTotal, counters.UsageScanBlackAndWhite,
                    counters.UsageScanSum)
            };

            // As with the writer section, the reading section becomes null only when all six scan
            // groups are null.
            if (accountingGeneralReadingCounter.accounting_scan_copy_counter == null &&
                accountingGeneralReadingCounter.accounting_scan_fax_counter == null &&
                accountingGeneralReadingCounter.accounting_scan_email_counter == null &&
                accountingGeneralReadingCounter.accounting_scan_net_counter == null &&
                accountingGeneralReadingCounter.accounting_scan_total_counter == null &&
                accountingGeneralReadingCounter.accounting_scan_usage_counter == null)
            {
                return null;
            }

            return accountingGeneralReadingCounter;

        }
    }
}
