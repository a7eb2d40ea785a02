using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Service;

namespace OBROVIK.Utility.DomainModel.Event.EventArgsModel
{
    /// <summary>Arguments of the task-finished event the task manager reports: the task and its operation types.</summary>
    public class PersisTaskFinishedEventModel
    {
        public int TaskId { get; set; }

        public IEnumerable<OperationType> OperationTypes { get; set; }
    }
}
