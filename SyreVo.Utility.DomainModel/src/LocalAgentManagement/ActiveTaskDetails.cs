/*
 * Identifies a running task by its numeric id and TaskType, serialized as id and type.
 */
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement
{
    [DataContract(Name = "activeTaskDetails")]
    public class ActiveTaskDetails
    {
        [DataMember(Name = "id")]
        public int TaskId { get; set; }

        [DataMember(Name = "type")]
        public TaskType TaskType { get; set; }
    }
}
