/*
 * Paging request for registration results; a new instance starts at page 1 with 20 devices per
 * page.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceRegistration.RequestModels
{
    [DataContract(Name = "getDeviceRegistrationResultsRequest")]
    public class GetDeviceRegistrationResultsRequest
    {
        [DataMember(Name = "pageNumber")]
        public int PageNumber { get; set; } = 1;

        [DataMember(Name = "devicesPerPage")]
        public int DevicesPerPage { get; set; } = 20;
    }
}
