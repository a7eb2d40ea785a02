/*
 * One result set, holding the listed hosts and a separate total count that need not equal
 * Hosts.Count.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList
{
    [DataContract(Name = "hostList")]
    public class HostList
    {
        [DataMember(Name = "hosts")]
        public List<HostViewModel> Hosts { get; set; }

        [DataMember(Name = "totalHostsCount")]
        public int TotalHostsCount { get; set; }
    }
}
