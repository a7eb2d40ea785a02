/*
 * Search and paging input for device registration tasks, with an optional search text.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "getDevicesRequest")]
    public class GetDeviceRegistrationTasksRequest
    {
        [DataMember(Name = "searchValue")]
        public string SearchValue { get; set; }

        /// <summary>
        /// Initializers give page 1 and 20 tasks per page to instances created with new.
        /// </summary>
        [DataMember(Name = "pageNumber")] 
        public int PageNumber { get; set; } = 1;

        [DataMember(Name = "tasksPerPage")]
        public int TasksPerPage { get; set; } = 20;
    }
}
