/*
 * Extension helpers that tell devices apart by brand and raise gateway-side toner alerts for
 * devices of other brands.
 */
using System;
using System.Collections.Generic;
using KDM.AccessDevice.DeviceController;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;

namespace KDM.Worker.Device.Helpers
{
    public static class DeviceHelperExtensions
    {
        private const string JalrovikBrandName = "JALROVIK";

        public static bool IsJalrovikDevice(this DeviceAdaptorParams adaptorParams)
        {
            // Case-insensitive match on the stored brand name; null params or a null brand give
            // false rather than throwing.
            return string.Equals(adaptorParams?.BrandName, JalrovikBrandName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The toner-based virtual alerts of a device of another brand, merged with the given alerts.</summary>
        public static AlertsMergeResult GetMergedCompetitorVirtualAlerts(this IDeviceController controller, TonersGateway toners, IEnumerable<CurrentDeviceAlert> alerts)
        {
            // A null alert list counts as empty, so every detected toner-end alert becomes new and
            // none is completed.
            return controller.GetCompetitorVirtualDecodedAlerts(toners).GetMergedVirtualAlerts(alerts ?? new List<CurrentDeviceAlert>());
        }
    }
}
