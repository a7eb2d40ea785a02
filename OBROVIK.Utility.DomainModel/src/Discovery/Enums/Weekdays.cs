/*
 * Days of the week numbered from Sunday as 0, in the same order as System.DayOfWeek.
 */
namespace OBROVIK.Utility.DomainModel.Discovery.Enums
{
    public enum Weekdays
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
}
