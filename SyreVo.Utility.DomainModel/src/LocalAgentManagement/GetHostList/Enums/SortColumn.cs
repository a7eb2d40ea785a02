/*
 * Host list sort keys, numbered from 0 (HostId) to 3 (AgentVersion), with HostId as the default.
 */
namespace SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList.Enums
{
    public enum SortColumn
    {
        HostId,
        HostName,
        IpAddress,
        AgentVersion
    }
}
