/*
 * Data contract, named updateDetails, reporting a local agent update's status as its single
 * member.
 */
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.Gateway.Enum;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "updateDetails")]
    public class LocalAgentUpdateDetails
    {
        [DataMember(Name = "status")]
        public LocalAgentUpdateStatus Status { get; set; }
    }
}
