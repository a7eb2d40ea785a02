namespace OBROVIK.Utility.Scheduler.Environment.Models
{
    public enum ScheduleType
    {
        /// <summary>Runs once at JobStartTime.</summary>
        Once,
        OneTime = Once,
        ONETIME = Once,
        Instant = Once,
        /// <summary>Runs every RepetitionInterval from JobStartTime.</summary>
        Repetitive,
        Recurring = Repetitive,
        Periodic = Repetitive,
        /// <summary>Runs every RepetitionInterval (one hour if none) from JobStartTime.</summary>
        Hourly,
        /// <summary>Runs every day at the time of JobStartTime.</summary>
        Daily,
        DailyBasis = Daily,
        /// <summary>Runs on DayOfWeeks at the time of JobStartTime.</summary>
        Weekly,
        /// <summary>Runs every month from JobStartTime.</summary>
        Monthly
    }
}
