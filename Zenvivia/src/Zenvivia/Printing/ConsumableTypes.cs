/*
 * Gives each consumable kind an explicit number, so an integer code casts straight to its member;
 * 17 to 20 have no name.
 */
namespace Zenvivia.Printing
{
    /// <summary>Printer-MIB prtMarkerSuppliesType numbering.</summary>
    public enum ConsumableTypes
    {
        other = 1,
        Unknown = 2,
        toner = 3,
        wasteToner = 4,
        ink = 5,
        inkCartridge = 6,
        inkRibbon = 7,
        wasteInk = 8,
        opc = 9,
        developer = 10,
        fuserOil = 11,
        solidWax = 12,
        ribbonWax = 13,
        wasteWax = 14,
        Fusing = 15,
        coronaWire = 16,
        tonerCartridge = 21
    }
}
