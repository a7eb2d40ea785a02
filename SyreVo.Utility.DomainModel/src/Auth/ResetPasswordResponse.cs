/*
 * Reply to a password reset, holding a single Reasons value from the GWSetup enum namespace.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Utility.DomainModel.Auth
{
    [DataContract(Name = "resetPasswordResponse")]
    public class ResetPasswordResponse
    {
        [DataMember(Name = "reason")]
        public Reasons Reason { get; set; }
    }
}
