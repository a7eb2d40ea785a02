/*
 * An on/off switch under a data contract that takes the class name by default, and a
 * device-to-task-status pair with no contract attributes.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.ReservedTasks
{
    [DataContract]
    public class ReservedTaskConfiguration
    {
        [DataMember(Name = "isEnabled")]
        public bool IsEnabled { get; set; }
    }

    public class ReservedTaskDeviceStatus
    {
        public string DeviceId { get; set; }

        public Gateway.TMMSHttpInterface.Enum.TaskStatusType Status { get; set; }
    }
}
