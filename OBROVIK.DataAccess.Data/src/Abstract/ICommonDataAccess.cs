/*
 * Contract for the rows that track system-level Quartz jobs, looked up mostly by job type.
 */
using OBROVIK.DataAccess.Data.Common.Model;
using System;
using System.Collections.Generic;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Bookkeeping of the system level Quartz jobs.
    /// </summary>
    public interface ICommonDataAccess
    {
        /// <summary>
        /// Single-job lookup by type, alongside the list and the count below for the same type.
        /// </summary>
        SystemLevelQuartzJob GetSystemLevelQuartzJob(SystemLevelQuartzJobType quartzJobType);

        IEnumerable<SystemLevelQuartzJob> GetSystemLevelQuartzJobs(SystemLevelQuartzJobType quartzJobType);

        int GetSystemLevelQuartzJobCount(SystemLevelQuartzJobType quartzJobType);

        void AddSystemLevelQuartzJob(SystemLevelQuartzJob job);

        void RemoveSystemLevelQuartzJob(SystemLevelQuartzJobType quartzJobType);

        /// <summary>
        /// Removes by job id, while the overload above removes by type.
        /// </summary>
        void RemoveSystemLevelQuartzJob(string quartzJobId);

        void UpdateSystemLevelQuartzJobTimestamp(DateTime timestamp, SystemLevelQuartzJobType quartzJobType);
    }
}
