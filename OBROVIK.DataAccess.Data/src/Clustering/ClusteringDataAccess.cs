/*
 * Keeps the cluster's instance list in the "ClusterInstance" table, one row per instance id with
 * protocol, address and two ports. Each method opens its own controller for one statement, so
 * calls share nothing but the table. Lookups and deletes by id list go through
 * DataAccessUnlimitedHelper, which builds the IN clause from the ids. Every read maps its rows
 * through ReadInstance.
 */
using OBROVIK.Utility.Ioc;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Helpers;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.Utility.DomainModel.Clustering;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace OBROVIK.DataAccess.Data.Clustering
{
    /// <summary>
    /// Reads and removes the instances of the cluster in the "ClusterInstance" table.
    /// </summary>
    [CountableLifestyle(ManagementLifestyle.Singleton)]
    [ImplementationOf(typeof(IClusteringDataAccess))]
    public class ClusteringDataAccess : BaseDataAccess, IClusteringDataAccess
    {
        /// <summary>
        /// Shared by both reads; ReadInstance looks these five columns up by name, so a column
        /// renamed here must be renamed there too.
        /// </summary>
        private const string SelectInstances = "SELECT \"instance_id\",\"protocol\",\"ip_address\",\"master_port\",\"replica_port\" FROM \"ClusterInstance\"";

        public IEnumerable<InstanceInfo> GetInstanceInfo(IEnumerable<string> instanceIds)
        {
            var ids = instanceIds.ToList();
            // An empty id list returns an empty list without opening a connection, so no query is
            // built with nothing for the IN clause.
            if (ids.Count == 0)
            {
                return new List<InstanceInfo>();
            }

            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The helper takes the ids and the placeholder name and returns the finished query
                // text, which is why SelectMultiple gets an empty parameter array.
                var query = new DataAccessUnlimitedHelper(db).GetUnlimitedQuery(ids, SelectInstances + " WHERE \"instance_id\" IN (@instanceIds)", "@instanceIds");
                return db.SelectMultiple(query, new IDbDataParameter[0], ReadInstance);
            }
        }

        public List<InstanceInfo> GetInstanceList()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                return db.SelectMultiple(SelectInstances, new IDbDataParameter[0], ReadInstance);
            }
        }

        public void AddOrUpdateInstance(InstanceInfo instance)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Upsert keyed on instance_id: a row with the same id has its other four columns
                // overwritten, otherwise a new row is added.
                db.ExecuteNonQuery("UPDATE OR INSERT INTO \"ClusterInstance\" (\"instance_id\",\"protocol\",\"ip_address\",\"master_port\",\"replica_port\") VALUES (@instanceId,@protocol,@ipAddress,@masterPort,@replicaPort) MATCHING (\"instance_id\")",
                    db.CreateParameter("instanceId", instance.InstanceId), db.CreateParameter("protocol", instance.Protocol), db.CreateParameter("ipAddress", instance.IpAddress),
                    db.CreateParameter("masterPort", instance.MasterPort), db.CreateParameter("replicaPort", instance.ReplicaPort));
            }
        }

        public bool HaltInstance(IEnumerable<string> instanceIds, bool keepInstances)
        {
            var ids = instanceIds.ToList();
            // With keepInstances set, or no ids given, the call reports true without touching the
            // table.
            if (keepInstances || ids.Count == 0)
            {
                return true;
            }

            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var query = new DataAccessUnlimitedHelper(db).GetUnlimitedQuery(ids, "DELETE FROM \"ClusterInstance\" WHERE \"instance_id\" IN (@instanceIds)", "@instanceIds");
                // True only if at least one row was deleted; ids that match no row give false.
                return db.ExecuteNonQuery(query) > 0;
            }
        }

        private static InstanceInfo ReadInstance(IDataReader reader)
        {
            // Null text columns read as null through "as", while the port columns go through
            // Convert.ToInt32, which throws on DBNull.
            return new InstanceInfo
            {
                InstanceId = reader["instance_id"] as string,
                Protocol = reader["protocol"] as string,
                IpAddress = reader["ip_address"] as string,
                MasterPort = Convert.ToInt32(reader["master_port"]),
                ReplicaPort = Convert.ToInt32(reader["replica_port"])
            };
        }
    }
}
