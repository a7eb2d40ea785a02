/*
 * Training level codes cast directly by number; 2 has no member, and 0 is Unknown.
 */
namespace Zenvivia.Printing
{
    /// <summary>Printer-MIB prtAlertTrainingLevel.</summary>
    public enum DeviceAlertTrainingLevels
    {
        Unknown = 0,
        other = 1,
        untrained = 3,
        trained = 4,
        fieldService = 5,
        management = 6,
        noInterventionRequired = 7
    }
}
