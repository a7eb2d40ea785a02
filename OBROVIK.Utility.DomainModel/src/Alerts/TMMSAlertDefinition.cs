/*
 * Names the DecodedAlert values that the gateway raises itself and hands them out as one list.
 */
using System.Collections.ObjectModel;
using OBROVIK.Utility.DomainModel.Device.Alerts.Enum;

namespace OBROVIK.Utility.DomainModel.Alerts
{
    public static class TMMSAlertDefinition
    {
        /// <summary>Alerts that the gateway raises itself (not read from the device's alert table).</summary>
        public static class GatewayConstants
        {
            /// <summary>
            /// These constants equal the enum members, so they can serve as switch cases and as
            /// attribute arguments.
            /// </summary>
            public const DecodedAlert UnknownBlackTonerCartridgeInstalledAlert = DecodedAlert.UnknownBlackTonerCartridgeInstalledAlert;
            public const DecodedAlert UnknownCyanTonerCartridgeInstalledAlert = DecodedAlert.UnknownCyanTonerCartridgeInstalledAlert;
            public const DecodedAlert UnknownMagentaTonerCartridgeInstalledAlert = DecodedAlert.UnknownMagentaTonerCartridgeInstalledAlert;
            public const DecodedAlert UnknownYellowTonerCartridgeInstalledAlert = DecodedAlert.UnknownYellowTonerCartridgeInstalledAlert;
            public const DecodedAlert TonerLevelReachedCriticalValueAlert = DecodedAlert.TonerLevelReachedCriticalValueAlert;

            public static ReadOnlyCollection<DecodedAlert> GetAlerts()
            {
                // Builds a new array on each call and wraps it read-only, so callers can't change
                // the set; it holds these five alerts in this order.
                return new ReadOnlyCollection<DecodedAlert>(new[]
                {
                    UnknownBlackTonerCartridgeInstalledAlert,
                    UnknownCyanTonerCartridgeInstalledAlert,
                    UnknownMagentaTonerCartridgeInstalledAlert,
                    UnknownYellowTonerCartridgeInstalledAlert,
                    TonerLevelReachedCriticalValueAlert
                });
            }
        }
    }
}
