/*
 * Each meter name takes its number from the AuditField of the same name, so an integer read as one
 * enum names the same field in the other, with no lookup table.
 */
using Zenvivia.Printing;

namespace BriroVan.Engine.Data
{
    /// <summary>The counters reported as meters, named and numbered as their AuditField.</summary>
    public enum ZENVIVIAMeterNames
    {
        /// <summary>
        /// Each value is set from AuditField, not written as a number, so changing a number in
        /// AuditField changes it here too.
        /// </summary>
        CopiesForLarge = AuditField.CopiesForLarge,
        CopiesForMedium = AuditField.CopiesForMedium,
        CopiesForSmall = AuditField.CopiesForSmall,
        CopiesTotalCount = AuditField.CopiesTotalCount,
        ImpressionsDuplexSmall = AuditField.ImpressionsDuplexSmall,
        ImpressionsInterSmall = AuditField.ImpressionsInterSmall,
        ImpressionsSimplexSmall = AuditField.ImpressionsSimplexSmall,
        ImpsTotalCount = AuditField.ImpsTotalCount,
        MarkerLifeCount = AuditField.MarkerLifeCount,
        PrinterF1Version = AuditField.PrinterF1Version,
        PrinterF3Version = AuditField.PrinterF3Version,
        PrinterF4Version = AuditField.PrinterF4Version,
        XPrinterCaliber = AuditField.XPrinterCaliber,
        XPrinterNumber = AuditField.XPrinterNumber
    }
}
