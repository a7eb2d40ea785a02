/*
 * Host login credentials with validation annotations and ShouldSerialize methods that drop fields
 * from output under serializers that honour that naming convention, such as Json.NET.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication
{
    [DataContract(Name = "credentials")]
    public class HostCredentials
    {
        [DataMember(Name = "username")]
        [RegularExpression(@"[^""/\[\]:;|=,+*?<>]+")]
        [MaxLength(32)]
        [Required]
        public string Username { get; set; }

        [DataMember(Name = "password")]
        public string Password { get; set; }

        [DataMember(Name = "isPasswordChanged")]
        [Required]
        public bool? IsPasswordChanged { get; set; }

        [DataMember(Name = "domainName")]
        [RegularExpression(@"[\w-.]+")]
        [MaxLength(255)]
        public string DomainName { get; set; }

        /// <summary>
        /// Always false, so the flag is read on input but never written out.
        /// </summary>
        public bool ShouldSerializeIsPasswordChanged()
        {
            return false;
        }

        public bool ShouldSerializePassword()
        {
            return !string.IsNullOrEmpty(this.Password);
        }

        public bool ShouldSerializeDomainName()
        {
            return !string.IsNullOrEmpty(this.DomainName);
        }
    }
}
