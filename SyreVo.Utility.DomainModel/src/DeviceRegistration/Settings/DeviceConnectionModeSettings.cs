/*
 * Holds connection mode choices; AsManage is nullable, so unlike the plain boolean beside it, it
 * can be left unset.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceRegistration.Settings
{
    public class DeviceConnectionModeSettings
    {
        [DataMember(Name = "asDordalixDevice")]
        public bool AsDordalixDevice { get; set; }

        [DataMember(Name = "asManage")]
        public bool? AsManage { get; set; }
    }
}
