using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    [DataContract(Name = "managerCredentials")]
    public class ManagerCredentials : ICloneable
    {
        #region ManagerCredentials validation attributes

        /// <summary>
        /// The username is no longer used in KMS during the device registration (common-agent), but it should
        /// max at 50 characters in GW.
        /// </summary>
        [MaxLength(50, ErrorMessage = "Maximum number of characters: 50")]
        [DataMember(Name = "username")]
        public string Username { get; set; }
        [DataMember(Name = "password")]
        public string Password { get; set; }
        #endregion

        /// <inheritdoc />
        public ManagerCredentials Clone()
        {
            return (ManagerCredentials)this.MemberwiseClone();
        }

        /// <inheritdoc />
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
