using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;
using SyreVo.Utility.DomainModel.TmmsIntegration;
using SyreVo.Utility.DomainModel.ModelAnnotations;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    /// <summary>
    /// Options for a single device registration for use in web API.
    /// </summary>
    [DataContract(Name = "deviceRegistrationOptions")]
    public class DeviceRegistrationOptions
    {
        /// <summary>
        /// The registration method to use for registering a device
        /// </summary>
        [DataMember(Name = "detailedRegistrationMethod")]
        public DetailedRegistrationMethod DetailedRegistrationMethod { get; set; }

        /// <summary>
        /// Gets the <see cref="RegistrationSettings"/> associated with this instance.
        /// </summary>
        /// <value>
        /// The <see cref="RegistrationSettings"/>.
        /// </value>
        [DataMember(Name = "registrationSettings")]
        public RegistrationSettings RegistrationSettings { get; set; }
    }
}
