/*
 * Display row for a host, with its string id, name, IP address, agent-installed flag and agent
 * version; all are plain strings or bools, so no format checks apply here.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList
{
    [DataContract(Name = "hostViewModel")]
    public class HostViewModel
    {

        [DataMember(Name = "hostId")]
        public string HostId { get; set; }

        [DataMember(Name = "hostName")]
        public string HostName { get; set; }

        [DataMember(Name = "ipAddress")]
        public string IpAddress { get; set; }

        [DataMember(Name = "isAgentInstalled")]
        public bool IsAgentInstalled { get; set; }

        [DataMember(Name = "agentVersion")]
        public string AgentVersion { get; set; }
    }
}
