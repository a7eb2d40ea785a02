/*
 * Data contract carrying an old and a new password. The DataMember names fix the wire names, so
 * renaming the properties leaves the contract unchanged.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Auth
{
    [DataContract(Name = "changePassword")]
    public class ChangePassword
    {
        [DataMember(Name = "oldPassword")]
        public string OldPassword { get; set; }

        [DataMember(Name = "newPassword")]
        public string NewPassword { get; set; }
    }
}
