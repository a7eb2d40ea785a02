using System;

namespace OBROVIK.DataAccess.Data.Common.Model
{
    /// <summary>
    /// A row of the "SystemLevelQuartzJobEntry" table: a system level Quartz job scheduled by a module.
    /// </summary>
    public class SystemLevelQuartzJob
    {
        public SystemLevelQuartzJobType QuartzJobType { get; set; }

        public string QuartzJobID { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
