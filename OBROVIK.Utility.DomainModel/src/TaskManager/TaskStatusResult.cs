/*
 * Progress of a task, serialized under the contract names shown: its Status, the percentage done
 * and the time needed.
 */
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    [DataContract(Name = "taskStatusResult")]
    public class TaskStatusResult
    {
        [DataMember(Name = "taskStatus")]
        public Status TaskStatus { get; set; }

        [DataMember(Name = "percentageDone")]
        public int PercentageDone { get; set; }

        [DataMember(Name = "timeNeeded")]
        public long TimeNeeded { get; set; }
    }
}
