using System.Net;
using SyreVo.Utility.DomainModel.LocalAgentManagement;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList.Enums;

namespace SyreVo.DataAccess.Data.Abstract
{
    /// <summary>
    /// Defines interface to access data of local agent.
    /// </summary>
    public interface ILocalAgentManagementDataAccess
    {
        /// <summary>
        /// Gets the hosts paged and sorted by given sort column.
        /// </summary>
        /// <param name="pageNumber">Page all the statements should be fetched for.</param>
        /// <param name="sortColumn">Column the statements should be sorted by.</param>
        /// <param name="isAscSearchOrder">True if sort order is ascending.</param>
        /// <param name="searchValue">Keyword to be searched for in the appropriate tables.</param>
        /// <param name="hostsPerPage">Hosts records per page.</param>
        HostList GetHosts(int pageNumber, SortColumn sortColumn, bool isAscSearchOrder, string searchValue, int hostsPerPage);

        /// <summary>
        /// Gets info about hosts discovered by task.
        /// </summary>
        /// <param name="taskId">Id of task, for which the hosts should be fetched.</param>
        /// <returns>Details of host discovery.</returns>
        HostDiscoveryDetails GetHostsDiscoveredByTask(int taskId);

        /// <summary>
        /// Inserts or updates host in database.
        /// </summary>
        /// <param name="hostName">The host name.</param>
        /// <param name="ipAddress">The IP address.</param>
        /// <param name="agentVersion">The agent version.</param>
        /// <param name="exceededLimit">True if host limit is exceeded.</param>
        /// <returns>Id of persisted host.</returns>
        string InsertOrUpdateHost(string hostName, IPAddress ipAddress, string agentVersion, out bool exceededLimit);

        /// <summary>
        /// Sets the credentials.
        /// </summary>
        /// <param name="credentials">The credentials to save.</param>
        void SetCredentials(HostCredentials credentials);

        /// <summary>
        /// Gets all the credentials.
        /// </summary>
        HostCredentials GetCredentials();

        /// <summary>
        /// Sets the version of host.
        /// </summary>
        /// <param name="hostId">The host identifier.</param>
        /// <param name="version">The version.</param>
        void SetAgentVersion(string hostId, string version);

        /// <summary>
        /// Gets a host with a specific id
        /// </summary>
        /// <param name="id">the id of the host to fetch</param>
        HostViewModel GetHostById(int id);

        /// <summary>
        /// Gets the stored version of local agent.
        /// </summary>
        string GetStoredLocalAgentVersion();

        /// <summary>
        /// Gets the active job details.
        /// </summary>
        ActiveTaskDetails GetActiveTask();
    }
}
