/*
 * Returns a task list alongside a total count that is kept separately from the list's own length.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class DeviceRegistrationTasksResponse
    {
        [DataMember(Name = "taskList")]
        public List<DeviceRegistrationTasks> TaskList { get; set; }

        [DataMember(Name="totalCount")]
        public int TotalCount { get; set; }
    }
}
