/*
 * Data contract for one device registration task row: id, name, optional finish time, status and
 * percentage done.
 */
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "deviceRegistrationTasks")]
    public class DeviceRegistrationTasks
    {
        [DataMember(Name = "taskId")]
        public int taskId { get; set; }
        [DataMember(Name = "taskName")]
        public string taskName { get; set; }
        /// <summary>
        /// Nullable, so a task without a finish time stays null rather than 0.
        /// </summary>
        [DataMember(Name = "finishTime")]
        public long? FinishTime { get; set; }
        [DataMember(Name = "taskStatus")]
        public Status TaskStatus { get; set; }
        [DataMember(Name = "percentageDone")]
        public int PercentageDone { get; set; }
    }
}
