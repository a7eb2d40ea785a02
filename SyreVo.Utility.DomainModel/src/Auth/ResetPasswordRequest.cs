/*
 * Data contract for a password reset, carrying an access code, user name and password under the
 * camel-case names set on each DataMember.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Auth
{
    [DataContract(Name = "resetPasswordRequest")]
    public class ResetPasswordRequest
    {
        [DataMember(Name = "accessCode")]
        public string AccessCode { get; set; }

        [DataMember(Name = "userName")]
        public string UserName { get; set; }

        [DataMember(Name = "password")]
        public string Password { get; set; }
    }
}
