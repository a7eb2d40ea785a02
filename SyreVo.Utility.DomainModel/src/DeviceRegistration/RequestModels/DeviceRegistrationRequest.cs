using SyreVo.Utility.DomainModel.TmmsIntegration;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.ModelAnnotations;
using OBROVIK.Utility.DomainModel.Logging;

namespace SyreVo.Utility.DomainModel.DeviceRegistration.RequestModels
{
    [DataContract(Name = "deviceRegistrationRequest")]
    public class DeviceRegistrationRequest : ICloneable, ILoggingRuleRegistrationRequest
    {
        /// <summary>
        /// Gets or sets the device ids for the devices which are going to be registered.
        /// </summary>
        /// <value>
        /// The device ids.
        /// </value>
        [DataMember(Name = "deviceIds")]
        [Required]
        public List<string> DeviceIds { get; set; }

        /// <summary>
        /// Gets or sets the registration settings.
        /// </summary>
        /// <value>
        /// The registration settings.
        /// </value>
        [DataMember(Name = "registrationSettings")]
        [Required]
        [ValidateObject]
        public RegistrationSettings RegistrationSettings { get; set; }

        /// <inheritdoc />
        public DeviceRegistrationRequest Clone()
        {
            var deviceRegistrationRequest = (DeviceRegistrationRequest)this.MemberwiseClone();
            deviceRegistrationRequest.DeviceIds = this.DeviceIds != null ? new List<string>(DeviceIds) : null;
            deviceRegistrationRequest.RegistrationSettings = this.RegistrationSettings?.Clone();

            return deviceRegistrationRequest;
        }

        /// <inheritdoc />
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #region ILoggingRuleRegistrationRequest
        [IgnoreDataMember]
        string ILoggingRuleRegistrationRequest.RegistrationMode => ((ILoggingRuleRegistrationRequest)this.RegistrationSettings)?.RegistrationMode ?? "Gateway";
        #endregion
    }
}
