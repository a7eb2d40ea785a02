/*
 * Request and response each carrying a single devices-per-page value; only the request class has a
 * DataContract attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Settings
{
    [DataContract(Name = "userSettingsRequest")]
    public class UserSettingsRequest
    {
        [DataMember(Name = "devicesPerPage")]
        [Required]
        public int DevicesPerPage { get; set; }
    }

    public class UserSettingsResponse
    {
        [DataMember(Name = "devicesPerPage")]
        [Required]
        public int DevicesPerPage { get; set; }
    }
}
