/*
 * Data-contract user name and password; the 64-character limit on the user name holds only through
 * attribute validation.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    [DataContract(Name = "commandCenterCredentials")]
    public class CommandCenterCredentials {
        [MaxLength(64)]
        [DataMember(Name = "username")]
        public string Username { get; set; }

        [DataMember(Name = "password")]
        public string Password { get; set; }

        /// <summary>
        /// Shallow copy. Both members are strings, so setting them on the copy leaves the source
        /// unchanged.
        /// </summary>
        public CommandCenterCredentials Clone() {
            return (CommandCenterCredentials)this.MemberwiseClone();
        }
    }
}
