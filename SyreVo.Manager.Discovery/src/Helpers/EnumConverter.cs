/*
 * Maps two discovery enums onto DayOfWeek and the scheduler's ScheduleType by member name, so
 * their numeric values never need to match.
 */
using OBROVIK.Utility.DomainModel.Discovery.Enums;
using OBROVIK.Utility.Scheduler.Environment.Models;
using System;

namespace SyreVo.Manager.Discovery.Helpers
{
    internal static class EnumConverter
    {
        internal static DayOfWeek WeekdayToDayOfWeek(Weekdays weekdays)
        {
            // Any value other than the seven named days, such as an integer cast to Weekdays,
            // throws ArgumentOutOfRangeException.
            return weekdays switch
            {
                Weekdays.Sunday => DayOfWeek.Sunday,
                Weekdays.Monday => DayOfWeek.Monday,
                Weekdays.Tuesday => DayOfWeek.Tuesday,
                Weekdays.Wednesday => DayOfWeek.Wednesday,
                Weekdays.Thursday => DayOfWeek.Thursday,
                Weekdays.Friday => DayOfWeek.Friday,
                Weekdays.Saturday => DayOfWeek.Saturday,
                _ => throw new ArgumentOutOfRangeException(nameof(weekdays), weekdays, null),
            };
        }

        internal static ScheduleType RecurrenceModeToScheduleType(RecurrenceMode recurrenceMode)
        {
            // Only NoRepeat, Daily and Weekly are mapped, with NoRepeat becoming a one-off
            // schedule; any other mode throws.
            return recurrenceMode switch
            {
                RecurrenceMode.NoRepeat => ScheduleType.Once,
                RecurrenceMode.Daily => ScheduleType.Daily,
                RecurrenceMode.Weekly => ScheduleType.Weekly,
                _ => throw new ArgumentOutOfRangeException(nameof(recurrenceMode), recurrenceMode, null),
            };
        }
    }
}
