/*
 * Enumerates paper sizes, standard and named ones plus generic Banner, Other and Large entries,
 * ending with unknown.
 */
namespace SyreVo.AccessDevice.Competitor.Enums
{
    public enum PaperSize
    {
        A3,
        B3,
        A4,
        B4,
        A5,
        B5,
        Folio,
        Ledger,
        Legal,
        Letter,
        Statement,
        Banner1,
        Banner2,
        Other1,
        Other2,
        Large,
        unknown
    }
}
