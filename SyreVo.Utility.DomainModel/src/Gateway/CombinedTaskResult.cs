/*
 * Pairs one task list result with the grouped per-device operation details, so both can be
 * returned together.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.TaskManager;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class CombinedTaskResult
    {
        public TaskListResult taskResult { get; set; }
        public List<GroupedOperationDetailsDownload> deviceDetails { get; set; }
    }
}
