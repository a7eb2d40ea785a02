namespace Zenvivia.Printing
{
    /// <summary>The tables of an audit (one row of PrinterAuditData each).</summary>
    public enum AuditGroup
    {
        Alert,
        Consumable,
        Consumables,
        Duplexers,
        InputTray,
        Marker,
        PrinterAlert,
        PrinterConsumable,
        Supplies
    }
}
