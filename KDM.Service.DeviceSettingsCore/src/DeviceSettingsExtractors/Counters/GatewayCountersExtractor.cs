/*
 * Builds one counter snapshot for a device: the all-functions total is read first and gates the
 * rest, then each entry of a fixed property-to-setter table is read and written into the snapshot
 * in table order. Every read goes through ReadAsync, which turns an unsuccessful or empty answer
 * into null. Of the constructor arguments only the controller and the colour flag are kept.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using OBROVIK.Utility.DomainModel.Device;

namespace KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors.Counters
{
    /// <summary>
    /// Reads the page counters of a device into a DeviceCountersGateway; a counter the device lacks stays empty; of a counter given per function, the first is taken. Null when
    /// the device gives not even its total count.
    /// </summary>
    public class GatewayCountersExtractor
    {
        /// <summary>
        /// Pairs a counter property id with the setter that stores its value; adding a counter
        /// means adding one pair here.
        /// </summary>
        private static readonly List<(int property, Action<DeviceCountersGateway, long?> set)> Counters = new List<(int, Action<DeviceCountersGateway, long?>)>
        {
            (DPROP.KDMPGetTotalBlackAndWhite, (c, v) => c.TotalBlackWhiteResult = v),
            (DPROP.KDMPGetTotalFullColor, (c, v) => c.TotalFullColorResult = v),
            (DPROP.KDMPGetTotalTwoColor, (c, v) => c.TotalTwoColor = v),
            (DPROP.KDMPGetTotalSingleColor, (c, v) => c.TotalSingleColorResult = v),
            (DPROP.KDMPGetTotal_Sum, (c, v) => c.TotalSum = v),
            (DPROP.KDMPGetTotalPrintedPages, (c, v) => c.TotalPrintedPagesResult = v),
            (DPROP.KDMPGetPrinter_Sum, (c, v) => c.PrinterSum = v),
            (DPROP.KDMPGetPrinterTwoColor, (c, v) => c.PrinterTwoColor = v),
            (DPROP.KDMPGetPrinterSingleColor, (c, v) => c.PrinterSingleColor = v),
            (DPROP.KDMPGetTotalCopierPages, (c, v) => c.TotalCopierPagesResult = v),
            (DPROP.KDMPGetCopier_Sum, (c, v) => c.CopierSum = v),
            (DPROP.KDMPGetCopierFullColor, (c, v) => c.CopierFullColor = v),
            (DPROP.KDMPGetCopierTwoColor, (c, v) => c.CopierTwoColor = v),
            (DPROP.KDMPGetCopierSingleColor, (c, v) => c.CopierSingleColor = v),
            (DPROP.KDMPGetTotalFaxSentPages, (c, v) => c.FaxTotal = v),
            (DPROP.KDMPGetFax_Sum, (c, v) => c.FaxSum = v),
            (DPROP.KDMPGetOtherTotalPages, (c, v) => c.OtherTotal = v),
            (DPROP.KDMPGetOther_Sum, (c, v) => c.OtherSum = v),
            (DPROP.KDMPGetOtherFullColor, (c, v) => c.OtherFullColor = v),
            (DPROP.KDMPGetOtherTwoColor, (c, v) => c.OtherTwoColor = v),
            (DPROP.KDMPGetOtherSingleColor, (c, v) => c.OtherSingleColor = v),
            (DPROP.KDMPGetTotalCountOfLargeSizePages, (c, v) => c.LargeTotal = v)
        };

        private readonly IDeviceController controller;
        private readonly bool isColor;

        public GatewayCountersExtractor(string deviceId, string ipAddress, IDeviceController controller, DeviceAdaptorParams adaptorParams, bool isColor, bool isInitial)
        {
            this.controller = controller ?? throw new ArgumentNullException(nameof(controller));
            this.isColor = isColor;
        }

        public async Task<DeviceCountersGateway> ExtractPropertiesAsync(bool isInitial)
        {
            var total = await ReadAsync(DPROP.KDMPGetTotalCountOfPagesForAllFunctions);
            if (total == null)
            {
                return null;
            }

            // The single total read fills both TotalTotal and LifeCountTotal; Added is the local
            // time of this poll.
            var counters = new DeviceCountersGateway { Added = DateTime.Now, TotalTotal = total, LifeCountTotal = total };
            foreach (var (property, set) in Counters)
            {
                // A read or setter that throws skips only that counter; its field keeps its
                // default and the remaining counters are still read.
                try
                {
                    set(counters, await ReadAsync(property));
                }
                catch (Exception)
                {
                    // a function the device lacks
                }
            }
            // Colour devices copy the full-colour total into the colour life count, null included;
            // for mono devices that field is left unset.
            if (isColor)
            {
                counters.ColorLifeCountTotal = counters.TotalFullColorResult;
            }
            return counters;
        }

        /// <summary>
        /// Example: a successful answer holding the list [1200, 300] gives 1200; an empty list, a
        /// failure or a null value gives null; a plain number is widened to long. Convert.ToInt64
        /// throws on a non-numeric value, which the table loop absorbs but the total read does not.
        /// </summary>
        private async Task<long?> ReadAsync(int property)
        {
            var result = await controller.GetPropertyAsync(property) as RequestResult;
            var value = result != null && result.IsSuccess() ? result.getValue() : null;
            if (value is System.Collections.IList list)
            {
                value = list.Count > 0 ? list[0] : null;
            }
            return value == null ? (long?)null : Convert.ToInt64(value);
        }
    }
}
