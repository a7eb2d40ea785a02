/*
 * Reads and writes the gateway's own records in a relational database: gateway settings, the
 * external proxy connection, scheduled jobs, key/value properties stored as JSON text, device
 * registration and group flags, task and operation results, audit settings and ports, plus a
 * table-by-table CSV export. Most methods create a fresh controller from DatabaseFactory with the
 * shared Settings and ConnectionString, run one statement built from literal SQL plus bound
 * parameters, and dispose the controller when the using block ends. GatewayConverter callbacks map
 * result rows, and DbParamGatewayHelper builds several of the parameter sets. Many write methods
 * turn any exception into a false result, while the rest let exceptions reach the caller. The
 * property methods compose: SetDiscoveryInterval reads through GetGatewayPropertiesJson and then
 * calls either CreateAgentProperties or UpdateGatewayProperties.
 */
using OBROVIK.DataAccess.DbController.Common;
using OBROVIK.DataAccess.DbController.Controller;
using OBROVIK.DataAccess.DbController;
using OBROVIK.DataAccess.Data.Helpers;
using OBROVIK.DataAccess.DbManager;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Utility.Common;
using OBROVIK.Utility.DomainModel.AuditLog;
using OBROVIK.Utility.DomainModel.Connection;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using OBROVIK.Utility.DomainModel.TaskManager;
using Newtonsoft.Json;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.DataAccess.Data.Gateway.Converter;
using SyreVo.DataAccess.Data.Gateway.Helper;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Gateway;
using SyreVo.Utility.DomainModel.Gateway.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.GWSetup;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.IO;

namespace SyreVo.DataAccess.Data.Gateway
{
    /// <summary>
    /// Implementation of the gateway data access.
    /// </summary>
    public class GatewayDataAccess : BaseDataAccess, IGatewayDataAccess
    {
        #region Public Methods

        #region Gateway Settings

        /// <summary>
        /// The Method creates the gateway records to the database.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The <see cref="int"/>.</returns>
        public int CreateAgent(CreateGateway request)
        {
            // The controller is created for this call alone and disposed when the using block
            // exits, including when the insert throws.
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The helper builds the parameters bound to the @-names in the statement below, so
                // a new column has to be added both to this SQL and to CreateAgentDBParams.
                var parameter = DbParamGatewayHelper.CreateAgentDBParams(db, request).ToArray();
                // The RETURNING clause makes ExecuteScalar yield the generated
                // gateway_internal_id. The unboxing cast to int needs that value to arrive as a
                // boxed int: a null throws NullReferenceException and any other type throws
                // InvalidCastException. group_name is not part of this insert; only
                // UpdateGroupName sets it.
                return (int)db.ExecuteScalar("INSERT INTO \"Gateway\"(\"gateway_agent_id\",\"device_rest_url\""
                    + ",\"user_name\",\"password\",\"access_code\",\"description\""
                    + ",\"connection_mode\",\"device_registration_mode\",\"access_token\""
                    + ",\"refresh_token\",\"registration_mode\",\"registration_time\",\"restart_time\","

                    + "\"auto_device_registration\")VALUES("
                    + "@agentId,@deviceRestURL,@userName,@password,@accessCode,"
                    + "@description,@connectionMode,@deviceRegistrationMode,@accessToken"
                    + ", @refreshToken, @registrationMode,@registrationTime,@restartTime,"
                    + " @autoDeviceRegistration)"
                    + "  returning \"gateway_internal_id\"", parameter);
            }

        }
        /// <summary>
        /// The Method retrieves FS agent details from database 
        /// </summary>
        /// <returns>The <see cref="GatewaySettingsInfo"/>.</returns>
        public GatewaySettingsInfo GetGatewayInfo()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // COALESCE turns NULL user_name, password, description and group_name into empty
                // strings before GatewayConverter sees them. A row created by CreateAgent
                // therefore reads back with group_name as "" until UpdateGroupName runs. The
                // statement has no WHERE clause and reads every Gateway row.
                return db.Select<GatewaySettingsInfo>("SELECT \"gateway_agent_id\",\"device_rest_url\""
                    + ",COALESCE(\"user_name\",'') as user_name,COALESCE(\"password\",'') as password,"
                    + "\"access_code\",COALESCE(\"description\",'') as description,\"connection_mode\",\"device_registration_mode\""
                    + ",\"access_token\""
                    + ",\"refresh_token\",\"registration_mode\",\"registration_time\",\"restart_time\""
                    + ",COALESCE(\"group_name\",'') as group_name,\"auto_device_registration\" FROM \"Gateway\"", GatewayConverter.GetGatewaySettingsInfo);
            }
        }

        #endregion

        #region Discover Proxy Entries

        /// <summary>
        /// The Method creates the Gateway External proxy entries to the database.
        /// </summary>
        /// <param name="connectionModel">The connectionModel.</param>
        /// <returns> The <see cref="bool"/>.</returns>
        public bool CreateGatewayExternalProxy(ConnectionModel connectionModel)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Any exception from parameter building or the insert is caught and reported only
                // as a false result.
                try
                {
                    var parameter = DbParamGatewayHelper.CreateGWConnectionParams(db, connectionModel).ToArray();
                    // Inserts one proxy row. GetGatewayConnectionModel reads this table and
                    // UpdateGWConnection rewrites it, and both this insert and that update take
                    // their parameters from CreateGWConnectionParams.
                    db.ExecuteNonQuery("INSERT INTO \"GatewayExternalProxy\"(\"proxy_connection_type\",\"host_name\""
                        + ",\"user_name\",\"password\",\"port\",\"single_point_communication\""
                        + ")VALUES(@connectionType,@host_Name,@user_name,"
                        + "@password,@port,@singlePointCommunication)", parameter);
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            // Reached only when the insert completed without an exception; the number of inserted
            // rows is not checked.
            return true;
        }

        /// <summary>
        /// The Method retrieves GW connection model from database 
        /// </summary>
        /// <returns>The <see cref="ConnectionModel"/>.</returns>
        public ConnectionModel GetGatewayConnectionModel()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Unlike GetGatewayInfo, no COALESCE is applied, so NULL user_name or password
                // columns reach GatewayConverter.GetConnectionInfo as database nulls.
                return db.Select<ConnectionModel>("SELECT \"proxy_connection_type\",\"host_name\""
                    + ",\"user_name\",\"password\",\"port\""
                    + ",\"single_point_communication\" FROM \"GatewayExternalProxy\"", GatewayConverter.GetConnectionInfo);
            }
        }
        #endregion

        #region Manage Jobs
        /// <summary>
        /// The Method creates the gateway job record in the database.
        /// </summary>
        /// <param name="jobType">The jobType.</param>
        /// <param name="jobId">The jobId.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool CreateGWJobs(JobType jobType, string jobId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {
                    // The enum is stored as its integer value. isHealthCheckJobExists and
                    // DeletGWJobByJobType compare job_type against these integers, so renumbering
                    // JobType would change which stored rows they match.
                    db.ExecuteNonQuery("INSERT INTO \"GatewayJobs\"(\"job_type\",\"job_id\")VALUES(@jobType,@jobId)", db.CreateParameter("jobType", Convert.ToInt32(jobType)), db.CreateParameter("jobId", jobId));
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// The Method deletes the records in the Gateway Jobs.
        /// </summary>
        /// <param name="jobId">The jobId.</param>
        /// <returns>The<see cref="bool"/>.</returns>
        public bool DeletGWJob(string jobId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {

                    // Deletes every row with this job_id. A job_id that matches nothing still
                    // returns true, because the affected row count is ignored.
                    db.ExecuteNonQuery("DELETE FROM \"GatewayJobs\" where \"job_id\"=@jobId", db.CreateParameter("jobId", jobId));
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The Method update the access token.
        /// </summary>
        /// <param name="accessToken">The accessToken.</param>
        /// <returns>The<see cref="int"/>.</returns>
        public int UpdateAccessToken(string accessToken)
        {
            int rowaffected;
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // With no WHERE clause the token is written into every Gateway row. The returned
                // value is the number of rows changed, so 0 means there is no gateway record yet.
                rowaffected = db.ExecuteNonQuery("UPDATE \"Gateway\" SET \"access_token\" = @accessToken", db.CreateParameter("accessToken", accessToken));

            }
            return rowaffected;
        }
        #endregion

        #region Manage Properties

        /// <summary>
        /// The Retrieve the settings properties based on the id parameter
        /// </summary>
        /// <param name="Id">The Id.</param>
        /// <returns> The <see cref="string"/>.</returns>
        public string GetGatewayPropertiesJson(string Id)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // The property id is the table key. GetAutoupdateSettings, GetDiscoveryInterval
                // and SetDiscoveryInterval each pass a fixed id such as "DiscoveryInterval".
                var parameter = DbParamGatewayHelper.AgentPropertyIdParam(db, Id);
                // The stored JSON text is returned unparsed. Callers treat a null or empty result
                // as an absent property and deserialize it otherwise.
                return db.Select<string>("SELECT \"value\" FROM \"GatewayProperties\""
                    + " where \"ID\"=@Id", parameter, GatewayConverter.AgentPropertyJson);
            }
        }

        /// <summary>
        /// The Method retrieves the auto upgrade settings from database
        /// </summary>
        /// <returns>The <see cref="AutoUpgradeSetting"/>.</returns>
        public AutoUpgradeSetting GetAutoupdateSettings()
        {
            string propertyJson = GetGatewayPropertiesJson("AutoUpgradeSetting");
            // A missing property gives null rather than a default settings object.
            if (string.IsNullOrEmpty(propertyJson))
                return null;

            // Malformed JSON makes JsonConvert throw a JsonException subtype, which reaches the
            // caller.
            return JsonConvert.DeserializeObject<AutoUpgradeSetting>(propertyJson);
        }

        /// <summary>
        /// Gets the discovery interval which stored in the db.
        /// </summary>
        /// <returns>Discovery Interval</returns>
        public int GetDiscoveryInterval()
        {
            var discoveryIntervalProperties = GetGatewayPropertiesJson("DiscoveryInterval");
            if (string.IsNullOrEmpty(discoveryIntervalProperties))
            {
                return 24;   // Default 24 hrs, if no data in db.
            }

            // The stored text is a bare JSON number written by SetDiscoveryInterval. For example,
            // "12" deserializes to 12, and a non-numeric value throws.
            return JsonConvert.DeserializeObject<int>(discoveryIntervalProperties);
        }

        /// <summary>
        /// Sets or resets the discovery interval.
        /// </summary>
        /// <param name="interval"> discovery interval</param>
        public void SetDiscoveryInterval(int interval)
        {
            // User can't set the discovery interval as -ve value or zero
            if (interval <= 0)
            {
                // Validation runs before any database access, so 0 or -5 throw without reading or
                // writing the property.
                throw new ArgumentOutOfRangeException("interval", "Value cannot be less than or equal to zero");
            }

            const string DISCOVERY_INTERVAL = "DiscoveryInterval";
            // Serializing an int gives plain digits, so 6 becomes "6", which is exactly what
            // GetDiscoveryInterval deserializes.
            string propertyJson = JsonConvert.SerializeObject(interval);

            bool saved;
            // An existing row is recognised by a non-empty stored value. When there is none a new
            // row is inserted; otherwise the existing row is updated.
            if (string.IsNullOrEmpty(GetGatewayPropertiesJson(DISCOVERY_INTERVAL)))
            {
                saved = CreateAgentProperties(DISCOVERY_INTERVAL, propertyJson);
            }
            else
            {
                saved = UpdateGatewayProperties(DISCOVERY_INTERVAL, propertyJson);
            }

            // Both helpers swallow exceptions and return false, so this turns a failed write back
            // into an exception for the caller. An update that matches no row still counts as
            // saved.
            if (!saved)
            {
                throw new InvalidOperationException("The discovery interval could not be saved.");
            }
        }

        /// <summary>
        /// The Method creates the properties records to the database.
        /// </summary>
        /// <param name="Id">The Id.</param>
        /// <param name="jsonValue">The JsonValue.</param>
        /// <returns> The <see cref="bool"/>.</returns>
        public bool CreateAgentProperties(string Id, string jsonValue)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {
                    // Inserts a new key/value pair without checking for an existing ID.
                    // SetDiscoveryInterval therefore probes with GetGatewayPropertiesJson before
                    // choosing this method or UpdateGatewayProperties.
                    db.ExecuteNonQuery("INSERT INTO \"GatewayProperties\"(\"ID\",\"value\""
                        + ")VALUES(@Id,@jsonValue)", db.CreateParameter("Id", Id), db.CreateParameter("jsonValue", jsonValue));
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The Method updates the Gateway properties to the database.
        /// </summary>
        /// <param name="propertyId">The propertyId.</param>
        /// <param name="propertyValue">The propertyValue.</param>
        /// <returns> The <see cref="bool"/>.</returns>
        public bool UpdateGatewayProperties(string propertyId, string propertyValue)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {
                    // Returns true whenever the statement runs, even if no row has this ID and
                    // nothing is updated. Callers that need create-or-update behaviour must check
                    // for the row first, as SetDiscoveryInterval does.
                    db.ExecuteNonQuery("UPDATE \"GatewayProperties\" SET \"value\" = @jsonValue"
                        + " WHERE \"ID\" = @Id", db.CreateParameter("jsonValue", propertyValue), db.CreateParameter("Id", propertyId));
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The Method deletes the records in the Gateway Task Properties.
        /// </summary>
        /// <param name="propertyId">The propertyId.</param>
        /// <returns>The<see cref="bool"/>.</returns>
        public bool DeleteGatewayProperty(string propertyId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {
                    // After deletion, later reads fall back to their absent-value handling, such
                    // as the 24 default in GetDiscoveryInterval or null from
                    // GetAutoupdateSettings.
                    db.ExecuteNonQuery("DELETE FROM \"GatewayProperties\" where \"ID\"=@Id", db.CreateParameter("Id", propertyId));
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The <see cref="bool"/>.
        /// </summary>
        /// <returns>True or false</returns>
        public bool isAnyTaskProcessing()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Counts tasks with status_id 1 whose task_type is in the literal list, and a
                // single such row makes the result true. These numeric codes have to match the
                // values the rest of the program stores in Tasks.
                int count = db.Select<int>("SELECT COUNT(*) FROM \"Tasks\" where \"status_id\"=1 and \"task_type\" IN(" +
                    "4,9,13,14,20)", GatewayConverter.ProcessingTaskCount);
                return (count > 0);
            }
        }

        /// <summary>
        /// The <see cref="bool"/>.
        /// </summary>
        /// <returns>True or false</returns>
        public bool isAnyOperationSuccessfull(int taskId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Counts operations of the given task with operation_status_id 2, and one is
                // enough. A task whose operations have statuses 3, 3 and 2 returns true.
                int count = db.Select<int>("SELECT COUNT(*) FROM \"Operations\" where \"task_id\"=@taskId and \"operation_status_id\"=2", new[] { db.CreateParameter("taskId", taskId) }, GatewayConverter.AtleastOneSuccessOperationCount);
                return (count > 0);
            }
        }

        /// <summary>
        /// The <see cref="bool"/>.
        /// </summary>
        /// <returns>True or false</returns>
        public bool isHealthCheckJobExists()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Matches rows that CreateGWJobs stored for a JobType whose integer value is 5;
                // the result is true whenever at least one exists.
                int count = db.Select<int>("SELECT COUNT(*) FROM \"GatewayJobs\" where \"job_type\"=5", GatewayConverter.HealthCheckCount);
                return (count > 0);
            }
        }

        #endregion

        #region Gateway Task

        /// <summary>
        /// The Method deletes the records in the Gateway Jobs.
        /// </summary>
        /// <param name="jobType">The jobType.</param>
        /// <returns>The<see cref="string"/>.</returns>
        public string DeletGWJobByJobType(JobType jobType)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // DELETE with RETURNING hands the removed job_id back through ExecuteScalar. If
                // the scalar is null or DBNull, Convert.ToString yields an empty string, so
                // callers get "" rather than null.
                return Convert.ToString(db.ExecuteScalar("DELETE FROM \"GatewayJobs\" where \"job_type\"=@jobType  returning \"job_id\"", db.CreateParameter("jobType", Convert.ToInt32(jobType))));
            }
        }
        #endregion

        #region Gateway DeviceCounterConsumableJobs
        /// <summary>
        /// The Method gets the device counter jobs.
        /// </summary>
        /// <returns>The<see cref="List{DeviceCounterConsumableJob}"/>.</returns>
        public List<DeviceCounterConsumableJob> GetCounterConsumableJobs()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // deviceIds is read back as the single comma-joined text column written by
                // CreateDeviceCounterConsumableJob; the converter is responsible for turning it
                // into the job objects.
                return db.Select<List<DeviceCounterConsumableJob>>("SELECT \"job_id\",\"deviceIds\",\"posting_time\" FROM \"DeviceCounterConsumableJobs\"", GatewayConverter.GetDeviceCounterConsumableJob);
            }
        }
        /// <summary>
        /// The Method creates the device counter consumable job records to the database.
        /// </summary>
        /// <param name="consCounterJob">The consCounterJob.</param>
        /// <returns>The<see cref="bool"/>.</returns>
        public bool CreateDeviceCounterConsumableJob(DeviceCounterConsumableJob consCounterJob)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {
                    // Device ids are stored as one comma-separated string: ["d1","d2"] becomes
                    // "d1,d2" and an empty list becomes "". A null DeviceIds makes String.Join
                    // throw inside the try, which returns false.
                    db.ExecuteNonQuery("INSERT INTO \"DeviceCounterConsumableJobs\"(\"job_id\",\"deviceIds\",\"posting_time\")VALUES(@jobId,@deviceIds,@postingTime)", db.CreateParameter("jobId", consCounterJob.JobId), db.CreateParameter("deviceIds", String.Join(",", consCounterJob.DeviceIds)), db.CreateParameter("postingTime", consCounterJob.PostingTime));
                }
                catch (Exception e)
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// The Method updates the device counter consumable job records to the database.
        /// </summary>
        /// <param name="jobId">The job ID.</param>
        /// <param name="deviceIds">The device IDs.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool UpdateDeviceCounterConsumableJob(string jobId, List<string> deviceIds)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {
                    // Replaces the whole stored id list for the job rather than appending to it. A
                    // job_id that does not exist updates nothing and still returns true.
                    db.ExecuteNonQuery("Update \"DeviceCounterConsumableJobs\" SET \"deviceIds\"=@deviceIds where \"job_id\"=@jobId", db.CreateParameter("jobId", jobId), db.CreateParameter("deviceIds", String.Join(",", deviceIds)));
                }
                catch (Exception e)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region Agent Log
        /// <summary>
        /// The Method retrieves the authentication audit loga from database.
        /// </summary>
        /// <param name="timeSpan">The timeSpan.</param>
        /// <returns>The <see cref="List{GWAuditLogs}"/>.</returns>
        public List<GWAuditLogs> GetAuditLogs(DateTime timeSpan)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameter = DbParamGatewayHelper.DateDbParams(db, timeSpan);
                // The lower bound is inclusive (>=), so an entry whose timestamp equals the
                // argument exactly is included.
                return db.Select<List<GWAuditLogs>>("SELECT \"event_type\",\"outcome\""
                    + ",\"user_name\",\"description\",\"timestamp\"" +
                     "FROM \"AuditLog\" where \"timestamp\">=@dateParam", parameter, GatewayConverter.AuditLogsForDownload);
            }
        }
        #endregion

        #region Gateway DeviceCounterConsumableJobs
        /// <summary>
        /// The Method deletes the records in the management jobs.
        /// </summary>
        /// <param name="jobId">The Id.</param>
        public void DeleteDeviceSyncJob(string jobId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Removes the row from DeviceCounterConsumableJobs, the table that
                // CreateDeviceCounterConsumableJob fills. Unlike the bool-returning deletes, this
                // method lets exceptions propagate to the caller.
                db.ExecuteNonQuery("DELETE FROM \"DeviceCounterConsumableJobs\" where \"job_id\"=@jobId", db.CreateParameter("jobId", jobId));
            }
        }

        /// <summary>
        /// The Method gets the deleted device details.
        /// </summary>
        /// <param name="registeredDevices">registeredDevices.</param>
        /// <returns>The<see cref="List{String}"/>.</returns>
        public List<string> GetRegisteredToNotRegisteredDevice(List<string> registeredDevices)
        {
            // @deviceIds marks where the id list is spliced into the SQL text below; it is not
            // bound as a parameter. The query selects registered devices whose registration_type
            // is not 2, 3 or 4 and that are absent from the given list.
            const string selectQuery = "SELECT \"device_id\" FROM \"Device\" WHERE \"registration_type\" NOT IN (2,3,4) AND \"registered_to_dordalix\"=1 AND \"device_id\" NOT IN(@deviceIds)";

            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                string updateQuery = string.Empty;

                // With an empty list the NOT IN clause is dropped. The first '1' in the template
                // is the one in "=1", so cutting just after it ends the query at that condition
                // and returns every matching registered device. Adding a '1' earlier in the
                // template would move this cut.
                if (registeredDevices.Count() == 0)
                {
                    int lastIndex = selectQuery.IndexOf('1');
                    updateQuery = selectQuery.Substring(0, lastIndex + 1);
                }
                else if (registeredDevices.Count < 200)
                {
                    // Lists below 200 ids, for example 150, are filled in through
                    // AppendObjectArray; lists of 200 or more, for example exactly 200, take the
                    // DataAccessUnlimitedHelper path.
                    updateQuery =DbParamGatewayHelper.AppendObjectArray(selectQuery, "@deviceIds", registeredDevices.ToArray());
                }
                else
                {
                    DataAccessUnlimitedHelper helper = new DataAccessUnlimitedHelper(db);
                    updateQuery = helper.GetUnlimitedQuery(registeredDevices, selectQuery, "@deviceIds");
                }

                // No parameters are passed, so every id must already be in the query text produced
                // by one of the three branches above.
                return db.Select<List<string>>(updateQuery, GatewayConverter.DeletedDeviceIds);
            }
        }

        /// <summary>
        /// The Method updates the registration status of the given devices.
        /// </summary>
        /// <param name="registeredDevices">The device ids.</param>
        /// <param name="registrationStatus">The registration status.</param>
        public void UpdateDeviceRegistrationStatus(List<string> registeredDevices, DeviceRegistrationStatus registrationStatus)
        {
            // Besides setting the registration flag, the nested IIF sets registration_type to 1
            // when connection_type is 2 or 3. Otherwise it sets 0 for one literal brand_name value
            // and 1 for every other brand.
            const string updateStatusQuery = "Update \"Device\" SET \"registered_to_dordalix\" = @regStatus, \"registration_type\" = IIF(\"connection_type\" = 2 or \"connection_type\" = 3, 1, IIF(\"brand_name\" = 'Jalrovik', 0, 1)) where \"device_id\" IN(@deviceIds)";

            if (registeredDevices == null)
            {
                throw new ArgumentNullException(nameof(registeredDevices));
            }
            // An empty list returns before any controller is created, so no UPDATE with an empty
            // IN list is built. A null list is rejected just above with ArgumentNullException.
            if (registeredDevices.Count == 0)
            {
                return;
            }

            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                string updateQuery;
                // The same 200-id threshold as in GetRegisteredToNotRegisteredDevice decides how
                // the ids are placed into the IN list.
                if (registeredDevices.Count < 200)
                {
                    updateQuery = DbParamGatewayHelper.AppendObjectArray(updateStatusQuery, "@deviceIds", registeredDevices.ToArray());

                }
                else
                {
                    DataAccessUnlimitedHelper helper = new DataAccessUnlimitedHelper(db);
                    updateQuery = helper.GetUnlimitedQuery(registeredDevices, updateStatusQuery, "@deviceIds");
                }

                // Only regStatus is bound as a parameter, with the enum stored as its integer
                // value; the device ids are already part of updateQuery.
                db.ExecuteNonQuery(updateQuery, db.CreateParameter("regStatus", (int)registrationStatus));
            }
        }
        #endregion

        #region Gateway Connection
        /// <summary>
        /// The Method updates the gateway connection records to the database.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>The<see cref="bool"/>.</returns>
        public bool UpdateGWConnection(ConnectionModel connection)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {
                    var parameter = DbParamGatewayHelper.CreateGWConnectionParams(db, connection).ToArray();
                    // setNewPassword chooses between two statements. True also overwrites
                    // password; false keeps the stored password while still rewriting type, host,
                    // port, user name and single-point flag. Neither statement has a WHERE clause,
                    // so every proxy row is changed.
                    db.ExecuteNonQuery(connection.Proxy.setNewPassword ?
                        "UPDATE \"GatewayExternalProxy\" SET \"proxy_connection_type\"=@connectionType,\"host_name\" = @host_name,\"user_name\""
                        + " = @user_name,\"password\" = @password,\"port\" = @port"
                        + ",\"single_point_communication\" = @singlePointCommunication"
                        : "UPDATE \"GatewayExternalProxy\" SET \"proxy_connection_type\"=@connectionType,\"host_name\" = @host_name"
                        + ",\"port\" = @port,\"user_name\" = @user_name"
                        + ",\"single_point_communication\" = @singlePointCommunication", parameter);
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion


        #region Database connection

        /// <summary>
        /// The Method checks whether the database can be connected.
        /// </summary>
        /// <returns>The<see cref="bool"/>.</returns>
        public bool IsDBConnected()
        {
            // The configuration is read from conf/DatabaseConfiguration.json under the process's
            // current directory, not from the Settings or ConnectionString used by the other
            // methods, so the result depends on the working directory.
            var configFilePath = Path.Combine(Directory.GetCurrentDirectory(), "conf", "DatabaseConfiguration.json");
            DatabaseSettings dbSettings = null;
            if (File.Exists(configFilePath))
            {
                dbSettings = JsonConvert.DeserializeObject<DatabaseSettings>(File.ReadAllText(configFilePath));
            }

            // A missing file, a file that deserializes to null, or DatabaseType.None all return
            // false without attempting a connection. Malformed JSON throws from DeserializeObject
            // instead.
            if (dbSettings == null || dbSettings.DatabaseType == DatabaseType.None)
            {
                return false;
            }

            // Create new instance of FBDManager - The parameters for the instance is coming from the DatabaseSettings file.
            IDatabaseManager firebirdDatabaseManager = new FirebirdDatabaseManager(dbSettings);

            // Any DatabaseType other than None is checked through the Firebird manager, and only
            // Status.Success counts as connected.
            return firebirdDatabaseManager.CheckConnection().Status == Status.Success;
        }

        #endregion

        #region DB final logs


        /// <summary>
        /// The Method retrieves the ids of the completed tasks finished since the given time.
        /// </summary>
        /// <param name="timeSpan">The timeSpan.</param>
        /// <returns>The <see cref="List{Int}"/>.</returns>
        public List<int> GetCompletedTasksForAgentLog(DateTime timeSpan)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameter = DbParamGatewayHelper.DateDbParams(db, timeSpan);
                // Selects tasks of the listed types that ended in one of the listed statuses.
                // finish_time uses the same inclusive >= bound as GetAuditLogs.
                return db.Select<List<int>>("SELECT \"task_id\" from \"Tasks\" where \"task_type\" IN(" +
                    "4,5,9,13,19,20) and \"status_id\" IN(2,3,5,7) and " +
                    "\"finish_time\">=@dateParam", parameter, GatewayConverter.TaskIds);
            }
        }


        /// <summary>
        /// The Method returns the task info of a particular task.
        /// </summary>
        /// <param name="taskId">The taskId.</param>
        /// <returns>The<see cref="TaskListResult"/>.</returns>
        public TaskListResult GetTaskByTaskId(int taskId)
        {
            TaskListResult taskList = null;
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var param = DbParamGatewayHelper.TaskIdDbParams(db, taskId);
                // The task id is bound through TaskIdDbParams, and every column of the matching
                // Tasks row is passed to GatewayConverter.TaskFrom.
                taskList = db.Select<TaskListResult>("SELECT * FROM \"Tasks\" WHERE \"task_id\" =@taskId", param,
                    GatewayConverter.TaskFrom);
            }

            return taskList;
        }


        /// <summary>
        /// The Method returns the list of device info of a particular task.
        /// </summary>
        /// <param name="taskId">The taskId.</param>
        /// <returns>The<see cref="List{DeviceInfoTaskResultDownload}"/>.</returns>
        public List<DeviceInfoTaskResultDownload> GetDeviceInfoForTaskDownload(int taskId)
        {
            List<DeviceInfoTaskResultDownload> deviceInfoList = null;
            try
            {
                using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
                {
                    var param = DbParamGatewayHelper.TaskIdDbParams(db, taskId).ToArray();
                    // Device-targeted operations (target_type 0) are matched to DeviceBaseInfo by
                    // device_id in both Operations and TempOperations. UNION merges the two
                    // results and drops rows that are identical in all eight columns. The same
                    // @taskId parameter is used in both halves.
                    deviceInfoList = db.Select<List<DeviceInfoTaskResultDownload>>("Select \"DeviceBaseInfo\".\"model_name\",\"DeviceBaseInfo\".\"serial_number\",\"DeviceBaseInfo\".\"ip_address\""
                        + ",\"DeviceBaseInfo\".\"host_name\",\"Operations\".\"operation_type\",\"Operations\".\"operation_status_info\""
                        + ",\"Operations\".\"jsonResult\",\"Operations\".\"operation_status_id\""
                        + " from \"DeviceBaseInfo\", \"Operations\""
                        + " where \"Operations\".\"target_type\"=0 and \"DeviceBaseInfo\".\"device_id\""
                        + "=\"Operations\".\"target\" and \"Operations\".\"task_id\"=@taskId"

                        + " union Select \"DeviceBaseInfo\".\"model_name\",\"DeviceBaseInfo\".\"serial_number\",\"DeviceBaseInfo\".\"ip_address\""
                        + ",\"DeviceBaseInfo\".\"host_name\",\"TempOperations\".\"operation_type\",\"TempOperations\".\"operation_status_info\",\"TempOperations\".\"jsonResult\""
                        + ",\"TempOperations\".\"operation_status_id\" from \"DeviceBaseInfo\", \"TempOperations\""
                        + " where \"TempOperations\".\"target_type\"=0 and \"DeviceBaseInfo\".\"device_id\"="
                        + "\"TempOperations\".\"target\" and \"TempOperations\".\"task_id\"=@taskId", param, GatewayConverter.DeviceInfoForTaskDownload);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return deviceInfoList;
        }

        /// <summary>
        /// The Method returns the list of discovery task device info of a particular task.
        /// </summary>
        /// <param name="taskId">The taskId.</param>
        /// <returns>The<see cref="List{DeviceInfoTaskResultDownload}"/>.</returns>
        public List<DeviceInfoTaskResultDownload> GetDiscoverTaskInfoForDownload(int taskId)
        {
            List<DeviceInfoTaskResultDownload> deviceInfoList = null;
            try
            {
                using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
                {
                    var param = DbParamGatewayHelper.TaskIdDbParams(db, taskId).ToArray();
                    // Unlike GetDeviceInfoForTaskDownload, this reads only Operations and matches
                    // target_type 1 rows by ip_address, so here the operation target holds an
                    // address rather than a device id.
                    deviceInfoList = db.Select<List<DeviceInfoTaskResultDownload>>("Select \"DeviceBaseInfo\".\"model_name\",\"DeviceBaseInfo\".\"serial_number\",\"DeviceBaseInfo\".\"ip_address\""
                        + ",\"DeviceBaseInfo\".\"host_name\",\"Operations\".\"operation_type\",\"Operations\".\"operation_status_info\""
                        + ",\"Operations\".\"jsonResult\",\"Operations\".\"operation_status_id\""
                        + " from \"DeviceBaseInfo\", \"Operations\""
                        + " where \"Operations\".\"target_type\"=1 and \"DeviceBaseInfo\".\"ip_address\""
                        + "=\"Operations\".\"target\" and \"Operations\".\"task_id\"=@taskId", param, GatewayConverter.DeviceInfoForTaskDownload);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return deviceInfoList;
        }

        /// <summary>
        /// The Method updates the audit log settings.
        /// </summary>
        /// <param name="settings">The AuditLogSettings.</param>
        /// <returns>The<see cref="bool"/>.</returns>
        public bool UpdateAuditLogSettings(AuditLogSettings settings)
        {
            int rowaffected = 0;
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameter = DbParamGatewayHelper.UpdateAuditLogSettingsParams(db, settings);
                // Only the settings row with audit_log_settings_id 1 is updated. Because the
                // result is rowaffected > 0, a missing row gives false, unlike the methods that
                // return true whenever no exception occurs.
                rowaffected = db.ExecuteNonQuery("UPDATE \"AuditLogSettings\" SET \"storage_period\" = @storagePeriod" +
                    ",\"export_before_cleanup\" = @exportLog" +
                    ",\"audit_error_notification\" = @errorNotification" +
                    ",\"report_notification\" = @reportNotification"
                    + " WHERE \"audit_log_settings_id\" = 1", parameter);
            }
            return rowaffected > 0;
        }

        /// <summary>
        /// The <see cref="List{DeviceRegistrationTasks}"/>.
        /// </summary>
        /// <returns>List Of tasks</returns>
        public List<DeviceRegistrationTasks> GetDeviceRegistrationTasks()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // FIRST 2000 with ORDER BY task_id DESC returns at most the 2000 highest task ids,
                // and older matching tasks are cut off. Only persistent tasks of the listed types
                // with a nonzero status are included.
                return db.Select<List<DeviceRegistrationTasks>>(
                    "SELECT FIRST 2000 \"task_id\",\"task_name\",\"finish_time\",\"status_id\""
                    + " from \"Tasks\" where \"task_type\" IN (3,4,5,13,24,25,26) and \"status_id\""
                    + "<>0 and \"isPersistent\"=1"
                    + " order by \"task_id\" desc",
                    GatewayConverter.DeviceRegistrationTaskList);
            }
        }

        /// <summary>
        /// The <see cref="DateTime"/>.
        /// </summary>
        /// <returns>The Gateway registration time</returns>
        public DateTime GetGatewayRegistrationTime()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                 // FirstOrDefault takes the first returned time. When the converter returns an
                 // empty list, the result is default(DateTime), that is DateTime.MinValue.
                 return db.Select<List<DateTime>>(
                    "SELECT \"registration_time\""
                    + " FROM \"Gateway\"",
                    GatewayConverter.RegistrationTime).FirstOrDefault();

            }
        }

        /// <summary>
        /// The <see cref="List{FailedPostOperationTasks}"/>.
        /// </summary>
        /// <returns>List Of tasks</returns>
        public List<FailedPostOperationTasks> GetFailedPostAlertsTasks()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Returns tasks with status_id 3 that own at least one operation of type 100.
                // Because the subquery is used with IN, each task appears once even when it has
                // several such operations.
                return db.Select<List<FailedPostOperationTasks>>(
                    "Select \"task_id\",\"taskJsonDefinition\""
                    + "  from \"Tasks\" where \"status_id\"=3 and \"task_id\""
                    + " in(select \"task_id\" from \"Operations\" where \"operation_type\"=100)",
                    GatewayConverter.GetFailedTasks);
            }
        }

        /// <summary>
        /// The Method deletes the particular record in taskinfo using task id.
        /// </summary>
        /// <param name="taskId">The task id.</param>
        /// <returns>a flag indicating whether record has deleted successfully or not</returns>
        public bool DeleteTask(int taskId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                try
                {
                    // Removes only the Tasks row; this statement does not touch rows in Operations
                    // or TempOperations for the task.
                    db.ExecuteNonQuery("Delete from \"Tasks\" where \"task_id\"=@taskId", db.CreateParameter("taskId", taskId));
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The <see cref="int"/>.
        /// </summary>
        /// <returns>Number of devices present in DB</returns>
        public int GetDevicesCount()
        {
            int deviceCount;
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Counts only devices whose registration flag column is 1, the same flag that
                // GetRegisteredDevices filters on and UpdateDeviceRegistrationStatus writes.
                deviceCount = db.Select<int>("Select count(*) as DeviceCount" +
                    " from \"Device\" where \"registered_to_dordalix\"=1", GatewayConverter.DeviceCount);
            }
            
            return deviceCount;
        }


        /// <summary>
        /// Is any tasks skipped or not
        /// </summary>
        /// <param name="operationType">The operation type.</param>
        /// <returns>a flag indicating whether any task is skipped </returns>
        public bool IsAnyTasksSkipped(OperationType operationType)
        {
            int skippedTaskId;
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameter = DbParamGatewayHelper.SkippedTaskParams(db, operationType).ToArray();
                // FIRST 1 with descending task_id reads only the newest task joined to a
                // TempOperations row of the given type. The converter turns that row into the id
                // checked below.
                skippedTaskId = db.Select<int>("SELECT FIRST 1 \"Tasks\".\"task_id\",\"Tasks\".\"status_id\",\"Tasks\".\"finish_time\" from \"Tasks\",\"TempOperations\" where \"Tasks\".\"task_id\"=\"TempOperations\".\"task_id\" and \"TempOperations\".\"operation_type\"=@operationType order by \"Tasks\".\"task_id\" DESC", parameter, GatewayConverter.SkippedTask);
               
            }
            //if there is no tasks at all in the tasks table the default value for int is zero
            if (skippedTaskId <=0)
            { 
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the last completed counter extraction or consumable information task.
        /// </summary>
        /// <param name="operationType">The operation type.</param>
        /// <returns>The last completed counter extraction or consumable information task.</returns>
        public FailedPostOperationTasks GetLastCounterConsumableTask(OperationType operationType)
        {
            FailedPostOperationTasks completedtask = null;
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                var parameter = DbParamGatewayHelper.OperationTypeParams(db, operationType).ToArray();
                // Uses the same join and ordering as IsAnyTasksSkipped but reads the task
                // definition instead. completedtask holds whatever the converter returns, and
                // nothing here substitutes a value when no row matches.
                completedtask = db.Select<FailedPostOperationTasks>("SELECT FIRST 1 \"Tasks\".\"task_id\",\"Tasks\".\"status_id\",\"Tasks\".\"taskJsonDefinition\" from \"Tasks\",\"TempOperations\" where \"Tasks\".\"task_id\"=\"TempOperations\".\"task_id\" and \"TempOperations\".\"operation_type\"=@operationType  order by \"Tasks\".\"task_id\" DESC", parameter, GatewayConverter.GetLastCounterConsumableTasks);

            }
            return completedtask;
        }

        /// <summary>
        /// Gets the list of devices registered to the fleet service.
        /// </summary>
        /// <returns>A list containing the IDs of the registered devices.</returns>
        public List<string> GetRegisteredDevices()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Returns the ids of devices whose registration flag column is 1.
                return db.Select<List<string>>("SELECT \"device_id\" FROM \"Device\" where \"registered_to_dordalix\"=1", GatewayConverter.DeviceIds);
            }
        }

        /// <summary>
        /// Save Database to CSV File
        /// </summary>
        /// <returns>a flag indicating whether the transefer was successful </returns>
        public bool SaveDbToCSV()
        {
            List<string> tableNames = null;
            // The root is the parent of the folder holding the executing assembly, because
            // GetFullPath resolves the ".." segment.
            string agentRootPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "..\\"));
            // The folder name uses local time and unpadded parts, so months and days below ten
            // appear as a single digit.
            string dbDate = (DateTime.Now.Year).ToString() + "-" + (DateTime.Now.Month).ToString() + "-" + DateTime.Now.Day.ToString();
            // From here on agentRootPath points at database\dblog\ under the root, so the
            // temporary CSV below is looked for in that folder.
            agentRootPath = agentRootPath + "database\\dblog\\";
            string dbFolder = agentRootPath + dbDate + "\\";
            // CreateDirectory also creates any missing parent folders. This runs outside the try,
            // so a failure here throws instead of returning false.
            if (!Directory.Exists(dbFolder))
            {
                Directory.CreateDirectory(dbFolder);
            }
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Lists user tables only: RDB$SYSTEM_FLAG = 0 excludes system relations and
                // RDB$RELATION_TYPE = 0 keeps persistent tables, leaving out views and other
                // relation kinds. This also runs outside the try, so its failures propagate.
                tableNames = db.Select<List<string>>("SELECT a.RDB$RELATION_NAME FROM RDB$RELATIONS a WHERE RDB$SYSTEM_FLAG = 0 AND RDB$RELATION_TYPE = 0", GatewayConverter.TableNames);
                {
                    try
                    {
                        foreach (var table in tableNames)
                        {
                            // Relation names come back as fixed-width CHAR padded with trailing
                            // spaces. They are trimmed before being quoted in the SQL and used in
                            // the file name.
                            var trimTableName = table.TrimEnd();
                            var saveDb = "select * from \"" + trimTableName + "\"";
                            // The bool result is discarded. The next lines rely on tempFile.csv
                            // existing afterwards; if it does not, File.Move throws and the method
                            // returns false.
                            db.Select<bool>(saveDb, GatewayConverter.SaveToFile);
                            string tmpFile = agentRootPath + "tempFile.csv";
                            string dbCsv = dbFolder + trimTableName + ".csv";
                            // This File.Move overload does not overwrite an existing file, so a
                            // CSV left by an earlier export into the same day's folder is deleted
                            // first.
                            if (File.Exists(dbCsv))
                            {
                                File.Delete(dbCsv);
                            }
                            File.Move(tmpFile, dbCsv);
                        }

                    }
                    catch (Exception e)
                    {
                        // A failure on one table stops the loop, and CSV files already moved for
                        // earlier tables stay in the folder.
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region Gateway Service Restart

        /// <summary>
        /// The Method updates the gateway restart settings.
        /// </summary>
        public void UpdateGatewayRestartTime()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Stores the current UTC time in every Gateway row; GetGatewayInfo reads it back
                // as restart_time.
                db.ExecuteNonQuery("Update \"Gateway\" SET \"restart_time\"=@restartTime", db.CreateParameter("restartTime", DateTime.UtcNow));
            }
        }
        #endregion

        #region Gateway Group Settings
        /// <summary>
        /// Update the table having group name
        /// </summary>
        /// <param name="groupName"></param>
        public void UpdateGroupName(string groupName)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Sets group_name on every Gateway row. It is the only method here that writes
                // this column, and GetGatewayInfo reads it as "" while it is still NULL.
                db.ExecuteNonQuery("Update \"Gateway\" SET \"group_name\"=@groupName", db.CreateParameter("groupName", groupName));
            }
        }

        /// <summary>
        /// Resets the admin password with the default password.
        /// </summary>
        public void ResetPassword()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Writes the constant hash in the statement into the row whose login is admin,
                // with no bound parameters. If no admin row exists, no row changes and no error is
                // raised.
                db.ExecuteNonQuery("UPDATE \"User\" SET \"password_hash\" = '<DEFAULT_ADMIN_PASSWORD_HASH>' WHERE \"login\" = 'admin'");
            }
        }
        #endregion

        #region Device Group Settings
        /// <summary>
        /// Update the table having deviceIds
        /// </summary>
        /// <param name="groupInfo"></param>
        public void UpdateDevicesGroupName(DevicesGroupedByGroupName groupInfo)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                string query = null;
                // Uses the same 200-id split as the other IN-list methods. Only groupName is bound
                // as a parameter; the ids become part of the query text.
                if (groupInfo.deviceIds.Count < 200)
                {
                    query = DbParamGatewayHelper.AppendObjectArray("Update \"Device\" SET \"group_name\"=@groupName where \"device_id\" IN(@deviceIds)", "@deviceIds", groupInfo.deviceIds.ToArray());
                }
                else
                {
                    DataAccessUnlimitedHelper helper = new DataAccessUnlimitedHelper(db);
                    query = helper.GetUnlimitedQuery(groupInfo.deviceIds, "Update \"Device\" SET \"group_name\"=@groupName where \"device_id\" IN(@deviceIds)", "@deviceIds");
                }
                db.ExecuteNonQuery(query, db.CreateParameter("groupName", groupInfo.groupName));
            }
        }
        #endregion

        #region Device Registration Settings
        /// <summary>
        /// Returns the registration type of the successfully registered devices
        /// </summary>
        /// <param name="taskId">The ID of the device registration task that registered the devices.</param>
        /// <returns>Returns a dictionary.</returns>
        public Dictionary<string, RegistrationType> GetSuccessfulRegisteredDevices(int taskId)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // Returns the registration_type of devices targeted by an operation with status 2
                // in the given task. The \r\n sequences and spaces only lay out the SQL text.
                // Because the subquery is used with IN, a device appears once even when several
                // operations target it.
                string query = "SELECT \"device_id\", \"registration_type\"\r\n"
                    + "              FROM \"Device\"\r\n"
                    + "              WHERE \"device_id\" IN\r\n"
                    + "              (SELECT \"target\"\r\n"
                    + "               FROM \"Operations\"\r\n"
                    + "               WHERE \"operation_status_id\" = 2 AND \"task_id\" = @taskId)";

                return db.Select<Dictionary<string, RegistrationType>>(query, new[] { db.CreateParameter("taskId", taskId) }, GatewayConverter.DeviceRegistrationTypes);
            }
        }
        #endregion

        #region Gateway Port Settings
        /// <summary>
        /// Get the Ports to the Database
        /// </summary>
        public GatewayPorts GetGatewayPorts()
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // FIRST 1 reads a single SystemInformation row. With several rows, which one is
                // read is not fixed, because there is no ORDER BY.
                var query = "SELECT FIRST 1 \"operations_port\","
                    + " \"web_port\","
                    + " \"dordalix_connection_port\"FROM \"SystemInformation\"";
                return db.Select<GatewayPorts>(query, GatewayConverter.GWPorts);
            }
        }
        /// <summary>
        /// Set the Ports to the Database
        /// </summary>
        public bool SetGatewayPorts(GatewayPorts ports)
        {
            using (IDbController db = DatabaseFactory.CreateController(Settings, ConnectionString))
            {
                // With no WHERE clause, every SystemInformation row gets the same three ports.
                var query = "UPDATE \"SystemInformation\"SET \"operations_port\" = @operations_port, \"web_port\" = @web_port, \"dordalix_connection_port\" = @dordalix_connection_port";
                db.ExecuteNonQuery(query, db.CreateParameter("operations_port", ports.OperationsPort), db.CreateParameter("web_port", ports.WebPort), db.CreateParameter("dordalix_connection_port", ports.DordalixConnectionPort));
                // True is returned whenever ExecuteNonQuery completes, even if no row exists.
                // Exceptions propagate instead of becoming false.
                return true;
            }
        }
        #endregion
        #endregion
    }
}
