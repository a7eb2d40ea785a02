/*
 * Chooses manage or monitor mode in a data contract named connectionMode. Only Manage 0 and
 * Monitor 1 carry EnumMember, and the other members alias them.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceRegistration.Enums
{
    [DataContract(Name = "connectionMode")]
    public enum ConnectionModeEnum
    {
        [EnumMember]
        Manage,
        [EnumMember] 
        Monitor,
        Managed = Manage,
        Normal = Manage,
        NetworkManagement = Manage,
        Manager = Manage,
        Monitored = Monitor,
        NetworkMonitoring = Monitor,
    }
}
