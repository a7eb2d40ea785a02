/*
 * Gives alert groups explicit numbers so codes cast directly; 2 has no member, and an unset field
 * defaults to Unknown (0).
 */
namespace Zenvivia.Printing
{
    /// <summary>Printer-MIB prtAlertGroup.</summary>
    public enum DeviceAlertGroups
    {
        Unknown = 0,
        other = 1,
        hostResourcesMIBStorageTable = 3,
        hostResourcesMIBDeviceTable = 4,
        generalPrinter = 5,
        cover = 6,
        localization = 7,
        input = 8,
        output = 9,
        marker = 10,
        markerSupplies = 11,
        markerColorant = 12,
        mediaPath = 13,
        channel = 14,
        interpreter = 15,
        consoleDisplayBuffer = 16,
        consoleLights = 17,
        alert = 18
    }
}
