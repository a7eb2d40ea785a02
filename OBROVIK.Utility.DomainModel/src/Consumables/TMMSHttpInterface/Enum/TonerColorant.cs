/*
 * Implicit values run 0 to 3 in declared order, so Cyan is the default.
 */
namespace OBROVIK.Utility.DomainModel.Consumables.TMMSHttpInterface.Enum
{
    public enum TonerColorant
    {
        Cyan,
        Magenta,
        Yellow,
        Black
    }
}
