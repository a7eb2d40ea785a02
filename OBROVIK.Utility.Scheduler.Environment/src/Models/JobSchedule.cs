using System;

namespace OBROVIK.Utility.Scheduler.Environment.Models
{
    public class JobSchedule
    {
        public ScheduleType Type { get; set; }

        /// <summary>First run; UTC or local as its Kind says (unspecified is local); default means now.</summary>
        public DateTime JobStartTime { get; set; }

        public TimeSpan RepetitionInterval { get; set; }

        public DayOfWeek[] DayOfWeeks { get; set; }
    }
}
