/*
 * Serializes a registration task's status together with two device counts, newly registered and
 * previously registered, under the registrationStatus contract name.
 */
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.TaskManager;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    [DataContract(Name = "registrationStatus")]
    public class DeviceRegistrationTaskStatus
    {
        [DataMember(Name = "taskStatusResult")]
        public TaskStatusResult StatusResult { get; set; }
        [DataMember(Name = "newlyRegistered")]
        public int NewlyRegistered { get; set; }
        [DataMember(Name = "previouslyRegistered")]
        public int PreviouslyRegistered { get; set; }
    }
}
