/*
 * How a discovery repeats: NoRepeat (0, the default), Daily or Weekly.
 */
namespace OBROVIK.Utility.DomainModel.Discovery.Enums
{
    public enum RecurrenceMode
    {
        NoRepeat,
        Daily,
        Weekly
    }
}
