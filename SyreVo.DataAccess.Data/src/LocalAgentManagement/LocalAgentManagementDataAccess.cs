/*
 * Stores local-agent hosts, the shared host credentials and task look-ups for the local-agent
 * feature. Every method opens its own controller and disposes it at the end; SetCredentials is the
 * only one that uses a transaction. InsertOrUpdateHost finds hosts by IP address, while
 * SetAgentVersion and GetHostById use host_id. ToHost maps a row to a HostViewModel for both the
 * paged list and the single look-up. The password is encrypted on write and decrypted on read, so
 * plain text leaves this class only through GetCredentials.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Extensions;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.LocalAgentManagement;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Authentication;
using SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList.Enums;

namespace SyreVo.DataAccess.Data.LocalAgentManagement
{
    /// <summary>
    /// Hosts found by the local-agent discovery ("Host"), the one set of Windows credentials used to reach them
    /// ("HostCredentials", password encrypted) and the local-agent tasks. A host counts as discovered by a task when the task
    /// ran while it was found (only one local-agent task runs at a time); as new when it was first found then.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(ILocalAgentManagementDataAccess))]
    public class LocalAgentManagementDataAccess : BaseDataAccess, ILocalAgentManagementDataAccess
    {
        /// <summary>
        /// Shared by SetCredentials and GetCredentials. Both directions must use it for a stored
        /// password to round-trip.
        /// </summary>
        private static readonly IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;

        /// <summary>
        /// Column list shared by GetHosts and GetHostById, so both readers return the columns
        /// ToHost reads.
        /// </summary>
        private const string HostColumns = "\"host_id\",\"host_name\",\"ip_address\",\"agent_version\"";

        private const string TaskWindow = "(SELECT \"start_time\" FROM \"Tasks\" WHERE \"task_id\"=@taskId) AND COALESCE((SELECT \"finish_time\" FROM \"Tasks\" WHERE \"task_id\"=@taskId), CURRENT_TIMESTAMP + 1)";

        /// <summary>
        /// The ORDER BY column text comes only from this fixed map. GetHosts falls back to host_id
        /// for any unmapped value.
        /// </summary>
        private static readonly Dictionary<SortColumn, string> sortColumns = new Dictionary<SortColumn, string>
        {
            [SortColumn.HostId] = "\"host_id\"",
            [SortColumn.HostName] = "\"host_name\"",
            [SortColumn.IpAddress] = "\"ip_address\"",
            [SortColumn.AgentVersion] = "\"agent_version\""
        };

        /// <summary>
        /// Returns one page plus the total count of matching hosts. Pages start at 1: page 3 with
        /// 20 per page gives FIRST 20 SKIP 40. A page of 0 or less acts as page 1, and a negative
        /// page size becomes 0. The search is Firebird CONTAINING, a case-insensitive substring
        /// match over name, IP and agent version.
        /// </summary>
        public HostList GetHosts(int pageNumber, SortColumn sortColumn, bool isAscSearchOrder, string searchValue, int hostsPerPage)
        {
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                bool search = !string.IsNullOrEmpty(searchValue);
                // The same FROM and WHERE text is reused for the count, so the total reflects the
                // same filter as the page.
                string where = " FROM \"Host\"" + (search ? " WHERE \"host_name\" CONTAINING @search OR \"ip_address\" CONTAINING @search OR \"agent_version\" CONTAINING @search" : string.Empty);
                // These parameters serve the count query only. The page query builds its own
                // array, with the paging values first.
                IDbDataParameter[] filter = search ? new[] { db.CreateParameter("search", searchValue) } : new IDbDataParameter[0];
                string order = (sortColumns.TryGetValue(sortColumn, out string column) ? column : "\"host_id\"") + (isAscSearchOrder ? " ASC" : " DESC");
                var hosts = db.SelectMultiple($"SELECT FIRST @first SKIP @skip {HostColumns}{where} ORDER BY {order}",
                    new[] { db.CreateParameter("first", Math.Max(hostsPerPage, 0)), db.CreateParameter("skip", Math.Max(pageNumber - 1, 0) * Math.Max(hostsPerPage, 0)) }.Concat(search ? new[] { db.CreateParameter("search", searchValue) } : new IDbDataParameter[0]).ToArray(),
                    ToHost);
                // Runs as a separate statement with no transaction, so the count can differ from
                // the page if hosts change in between.
                int count = Convert.ToInt32(db.ExecuteScalar("SELECT COUNT(*)" + where, filter));
                return new HostList { Hosts = hosts, TotalHostsCount = count };
            }
        }

        /// <summary>
        /// Counts, in one row from RDB$DATABASE, the hosts whose discovered_time falls in the task
        /// window and the hosts whose created_time does. A host first found during the task counts
        /// in both. An unknown task id gives null bounds, so both counts are 0.
        /// </summary>
        public HostDiscoveryDetails GetHostsDiscoveredByTask(int taskId)
        {
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.Select("SELECT (SELECT COUNT(*) FROM \"Host\" WHERE \"discovered_time\" BETWEEN " + TaskWindow + ") AS \"total\", "
                    + "(SELECT COUNT(*) FROM \"Host\" WHERE \"created_time\" BETWEEN " + TaskWindow + ") AS \"newly\" FROM RDB$DATABASE",
                    new[] { db.CreateParameter("taskId", taskId) },
                    reader => reader.Read()
                        ? new HostDiscoveryDetails { TotalDiscovered = Convert.ToInt32(reader["total"]), NewlyDiscovered = Convert.ToInt32(reader["newly"]) }
                        : new HostDiscoveryDetails());
            }
        }

        /// <summary>
        /// A new IP inserts a row with created_time and discovered_time set to the same UTC now and
        /// returns the generated id. A known IP updates name, version and discovered_time but keeps
        /// created_time, so GetHostsDiscoveredByTask counts it as new only for the task that
        /// inserted it. A null agentVersion is written as is, clearing a stored version.
        /// </summary>
        public string InsertOrUpdateHost(string hostName, IPAddress ipAddress, string agentVersion, out bool exceededLimit)
        {
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                object id = db.ExecuteScalar("SELECT \"host_id\" FROM \"Host\" WHERE \"ip_address\"=@ip", db.CreateParameter("ip", ipAddress.ToString()));
                // The same parameter array serves both the insert and the update, which use the
                // same four names.
                var parameters = new[] { db.CreateParameter("name", hostName), db.CreateParameter("ip", ipAddress.ToString()), db.CreateParameter("version", agentVersion), db.CreateParameter("now", DateTime.UtcNow) };
                // A host seen for the first time that already runs an agent: the portal may still hold that agent's old data.
                exceededLimit = id == null && agentVersion != null;
                if (id == null)
                    return Convert.ToString(db.ExecuteScalar("INSERT INTO \"Host\" (\"host_name\",\"ip_address\",\"agent_version\",\"created_time\",\"discovered_time\") VALUES (@name,@ip,@version,@now,@now) RETURNING \"host_id\"", parameters));
                db.ExecuteNonQuery("UPDATE \"Host\" SET \"host_name\"=@name, \"agent_version\"=@version, \"discovered_time\"=@now WHERE \"ip_address\"=@ip", parameters);
                return Convert.ToString(id);
            }
        }

        /// <summary>
        /// Replaces the single credentials row in a transaction by deleting and then inserting.
        /// When IsPasswordChanged is not true (false or null), the stored encrypted password is
        /// read back and reused, so a user-name change needs no password. Otherwise the new
        /// password is encrypted. An empty domain is stored as null.
        /// </summary>
        public void SetCredentials(HostCredentials credentials)
        {
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                bool keepPassword = credentials.IsPasswordChanged != true;
                db.BeginTransaction();
                // The read sits inside the transaction, so the reused password comes from the row
                // being replaced. With no stored row it is null.
                string password = keepPassword ? db.Select("SELECT \"password\" FROM \"HostCredentials\"", new IDbDataParameter[0], reader => reader.Read() ? reader.GetStringNullable("password") : null)
                    : encryptor.Encrypt(credentials.Password);
                db.ExecuteNonQuery("DELETE FROM \"HostCredentials\"");
                db.ExecuteNonQuery("INSERT INTO \"HostCredentials\" (\"user_name\",\"password\",\"domain_name\") VALUES (@user,@password,@domain)",
                    db.CreateParameter("user", credentials.Username), db.CreateParameter("password", password), db.CreateParameter("domain", string.IsNullOrEmpty(credentials.DomainName) ? null : credentials.DomainName));
                db.Commit();
            }
        }

        /// <summary>
        /// Returns null when no row exists. IsPasswordChanged is false, so passing the object
        /// straight back to SetCredentials keeps the stored password.
        /// </summary>
        public HostCredentials GetCredentials()
        {
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.Select("SELECT \"user_name\",\"password\",\"domain_name\" FROM \"HostCredentials\"", new IDbDataParameter[0], reader => reader.Read()
                    ? new HostCredentials
                    {
                        Username = reader.GetStringNullable("user_name"),
                        Password = reader.GetStringNullable("password") == null ? null : encryptor.Decrypt(reader.GetStringNullable("password")),
                        DomainName = reader.GetStringNullable("domain_name"),
                        IsPasswordChanged = false
                    }
                    : null);
            }
        }

        /// <summary>
        /// hostId goes through int.Parse while the parameters are built, so a non-numeric id throws
        /// FormatException before any update runs.
        /// </summary>
        public void SetAgentVersion(string hostId, string version)
        {
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                db.ExecuteNonQuery("UPDATE \"Host\" SET \"agent_version\"=@version WHERE \"host_id\"=@id",
                    db.CreateParameter("version", version), db.CreateParameter("id", int.Parse(hostId)));
            }
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public HostViewModel GetHostById(int id)
        {
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.Select($"SELECT {HostColumns} FROM \"Host\" WHERE \"host_id\"=@id", new[] { db.CreateParameter("id", id) }, reader => reader.Read() ? ToHost(reader) : null);
            }
        }

        /// <summary>The version of the agent package the gateway holds (written by the gateway with the package).</summary>
        public string GetStoredLocalAgentVersion()
        {
            // Reads the LocalAgentInstaller value as JSON and returns its Version. A missing row,
            // an empty value or JSON null gives null; malformed JSON throws from the deserializer.
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                string json = db.Select("SELECT \"value\" FROM \"GatewayProperties\" WHERE \"ID\"=@id", new[] { db.CreateParameter("id", "LocalAgentInstaller") },
                    reader => reader.Read() ? reader.GetStringNullable("value") : null);
                return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<LocalAgent>(json)?.Version;
            }
        }

        /// <summary>
        /// Picks the discover, install or uninstall task with the highest task_id whose status is
        /// null, 0 or in progress. Returns null if none matches.
        /// </summary>
        public ActiveTaskDetails GetActiveTask()
        {
            using (var db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.Select("SELECT FIRST 1 \"task_id\",\"task_type\" FROM \"Tasks\" WHERE \"task_type\" IN (@discover,@install,@uninstall) AND (\"status_id\" IS NULL OR \"status_id\" IN (0,@inProgress)) ORDER BY \"task_id\" DESC",
                    new[] { db.CreateParameter("discover", (int)TaskType.DiscoverHosts), db.CreateParameter("install", (int)TaskType.InstallLocalAgent), db.CreateParameter("uninstall", (int)TaskType.UninstallLocalAgent), db.CreateParameter("inProgress", (int)Status.InProgress) },
                    reader => reader.Read() ? new ActiveTaskDetails { TaskId = Convert.ToInt32(reader["task_id"]), TaskType = reader.GetEnum<TaskType>("task_type") } : null);
            }
        }

        /// <summary>
        /// IsAgentInstalled depends only on agent_version being non-null, so an empty string still
        /// counts as installed.
        /// </summary>
        private static HostViewModel ToHost(IDataReader reader) => new HostViewModel
        {
            HostId = Convert.ToString(reader["host_id"]),
            HostName = reader.GetStringNullable("host_name"),
            IpAddress = reader.GetStringNullable("ip_address"),
            AgentVersion = reader.GetStringNullable("agent_version"),
            IsAgentInstalled = reader.GetStringNullable("agent_version") != null
        };
    }
}
