/*
 * Progress report of a discovery task: the task's status result plus three device counts (newly
 * discovered, previously discovered and previously deleted). The counts are non-nullable ints, so
 * an unset count reads as 0 and cannot be told apart from a real zero.
 */
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.TaskManager;

namespace OBROVIK.Utility.DomainModel.Discovery
{
    [DataContract(Name = "discoveryStatus")]
    public class DiscoveryStatus
    {
        [DataMember(Name = "taskStatusResult")]
        public TaskStatusResult StatusResult { get; set; }

        [DataMember(Name = "newlyDiscovered")]
        public int NewlyDiscovered { get; set; }

        [DataMember(Name = "previouslyDiscovered")]
        public int PreviouslyDiscovered { get; set; }

        [DataMember(Name = "previouslyDeleted")]
        public int PreviouslyDeleted { get; set; }
    }
}
