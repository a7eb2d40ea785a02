/*
 * Implicit values follow the declared order, starting with BlackTonerEndAlert at 0. The last five
 * are the ones TMMSAlertDefinition.GatewayConstants lists, and inserting a member shifts every
 * later number.
 */
namespace OBROVIK.Utility.DomainModel.Device.Alerts.Enum
{
    public enum DecodedAlert
    {
        BlackTonerEndAlert,
        CyanTonerEndAlert,
        MagentaTonerEndAlert,
        YellowTonerEndAlert,
        AdditionalBookAlert,
        OriginalBookAlert,
        UnknownBlackTonerCartridgeInstalledAlert,
        UnknownCyanTonerCartridgeInstalledAlert,
        UnknownMagentaTonerCartridgeInstalledAlert,
        UnknownYellowTonerCartridgeInstalledAlert,
        TonerLevelReachedCriticalValueAlert
    }
}
