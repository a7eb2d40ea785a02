/*
 * Alert severity codes; 2 has no member and unset fields default to Unknown.
 */
namespace Zenvivia.Printing
{
    /// <summary>Printer-MIB prtAlertSeverityLevel.</summary>
    public enum DeviceAlertSeverityLevels
    {
        Unknown = 0,
        other = 1,
        critical = 3,
        warning = 4,
        warningBinaryChangeEvent = 5
    }
}
