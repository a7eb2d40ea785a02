using System;
using System.Collections.Generic;
using System.Linq;
using KDM.AccessDevice.DeviceController;
using OBROVIK.Utility.DomainModel.Alerts;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Alerts;
using OBROVIK.Utility.DomainModel.Device.Alerts.Enum;

namespace KDM.Worker.Device.Helpers
{
    /// <summary>Alerts the gateway raises itself ("virtual" alerts) from the toner levels it polled.</summary>
    public static class VirtualAlertsExtensions
    {
        /// <summary>Devices of other brands report no toner-end alerts of their own: a toner at level 0 raises one.</summary>
        public static IEnumerable<DecodedAlert> GetCompetitorVirtualDecodedAlerts(this IDeviceController controller, TonersGateway toners)
        {
            var alerts = new List<DecodedAlert>();
            if (toners == null)
            {
                return alerts;
            }
            if (toners.Black == 0)
                alerts.Add(DecodedAlert.BlackTonerEndAlert);
            if (toners.Cyan == 0)
                alerts.Add(DecodedAlert.CyanTonerEndAlert);
            if (toners.Magenta == 0)
                alerts.Add(DecodedAlert.MagentaTonerEndAlert);
            if (toners.Yellow == 0)
                alerts.Add(DecodedAlert.YellowTonerEndAlert);
            return alerts;
        }

        /// <summary>Detected virtual alerts not yet current become new current alerts; current virtual alerts no longer
        /// detected become completed. Alerts read from the device are left as they are.</summary>
        public static AlertsMergeResult GetMergedVirtualAlerts(this IEnumerable<DecodedAlert> detectedAlerts, IEnumerable<CurrentDeviceAlert> currentAlerts)
        {
            var virtualAlerts = TMMSAlertDefinition.GatewayConstants.GetAlerts()
                .Concat(new[] { DecodedAlert.BlackTonerEndAlert, DecodedAlert.CyanTonerEndAlert, DecodedAlert.MagentaTonerEndAlert, DecodedAlert.YellowTonerEndAlert })
                .ToList();
            var detected = detectedAlerts.Distinct().ToList();
            var currentVirtual = currentAlerts.Where(a => virtualAlerts.Contains(a.CodeDecoded)).ToList();
            return new AlertsMergeResult
            {
                NewCurrentAlerts = detected.Where(code => currentVirtual.All(a => a.CodeDecoded != code))
                    .Select(code => new CurrentDeviceAlert { CodeDecoded = code, Description = code.ToString(), ReceiveTime = DateTime.Now })
                    .ToList(),
                FromCurrentToCompletedAlerts = currentVirtual.Where(a => !detected.Contains(a.CodeDecoded)).ToList()
            };
        }
    }
}
