using System.Collections;

namespace OBROVIK.Utility.Scheduler.Environment.Models
{
    /// <summary>
    /// Values handed to the job in its Quartz JobDataMap.
    /// </summary>
    public class JobArguments
    {
        public IDictionary Arguments { get; set; }
    }
}
