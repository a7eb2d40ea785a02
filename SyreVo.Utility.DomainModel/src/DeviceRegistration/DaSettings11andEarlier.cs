/*
 * Holds the older device agent settings, the command center credentials, for data-contract
 * serialization and validation. Clone first copies the object member by member and then replaces
 * the credentials with a clone of their own, so the copy and the source share no credentials
 * object; null credentials stay null.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.ModelAnnotations;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    [DataContract(Name = "daSettings11andEarlier")]
    public class DaSettings11andEarlier : ICloneable
    {
        /// <summary>
        /// Gets or sets the command center credentials.
        /// </summary>
        /// <value>
        /// The command center credentials.
        /// </value>
        [Required]
        [DataMember(Name = "commandCenterCredentials")]
        [ValidateObject]
        public CommandCenterCredentials CommandCenterCredentials { get; set; }

        /// <inheritdoc />
        public DaSettings11andEarlier Clone()
        {
            var daSettings = (DaSettings11andEarlier)this.MemberwiseClone();
            // Without this step the memberwise copy would point at the same credentials object,
            // and a change through either copy would show in both.
            daSettings.CommandCenterCredentials = this.CommandCenterCredentials?.Clone();
            return daSettings;
        }

        /// <inheritdoc />
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
