/*
 * Data contract carrying only a password, serialized under the member name "password".
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Auth
{
    [DataContract(Name = "loginRequest")]
    public class LoginRequest
    {
        [DataMember(Name = "password")]
        public string Password { get; set; }
    }
}
