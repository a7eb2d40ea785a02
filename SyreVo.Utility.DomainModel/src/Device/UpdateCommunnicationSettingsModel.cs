/*
 * Request body that applies one CommunicationSettings value to a set of device ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SyreVo.Utility.DomainModel.Device {
    [DataContract(Name = "updateCommunicationSettingsModel")]
    public class UpdateCommunnicationSettingsModel {
        [Required]
        [DataMember(Name = "deviceIds")]
        public IEnumerable<string> DeviceIds { get; set; }

        /// <summary>
        /// IsValid passes the number of DeviceIds to Settings.IsValid, so with exactly one id a
        /// null SNMPv3 password is allowed. Both properties must be non-null before IsValid is
        /// called, or it throws.
        /// </summary>
        [Required]
        [DataMember(Name = "settings")]
        public CommunicationSettings Settings { get; set; }

        /// <summary>
        /// Validate credential min &amp; max contstraints (if required) 
        /// </summary>
        /// <returns> result of validation</returns>
        public bool IsValid() => this.Settings.IsValid(this.DeviceIds.Count());
    }
}
