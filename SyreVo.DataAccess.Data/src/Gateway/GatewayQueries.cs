/*
 * Holds the SQL text, as constant strings, for the gateway data layer: the gateway row itself, its
 * jobs, properties and proxy settings, audit logs, device registration, task lookups and system
 * ports. The statements use Firebird syntax (SELECT FIRST n, RETURNING, IIF, RDB$ system tables)
 * and named @ placeholders whose values are bound from parameters built by DbParamGatewayHelper.
 * The @deviceIds token is not bound. DbParamGatewayHelper.AppendObjectArray replaces it in the
 * text, so any query holding it must pass through that method before it runs. Several statements
 * on the Gateway, proxy and SystemInformation tables have no WHERE clause and act on every row.
 */
namespace SyreVo.DataAccess.Data.Gateway
{
    public class GatewayQueries
    {
        #region Gateway
      
        /// <summary>
        /// Nullable text columns are wrapped in COALESCE so readers get an empty string instead of
        /// NULL; the token, mode and time columns come back as stored. With no WHERE clause every
        /// Gateway row is returned.
        /// </summary>
        internal const string _getGatewayInfo = "SELECT \"gateway_agent_id\"," +
            "\"device_rest_url\"," +
            "COALESCE(\"user_name\",'') as user_name," +
            "COALESCE(\"password\",'') as password," +
            "\"access_code\"," +
            "COALESCE(\"description\",'') as description," +
            "\"connection_mode\"," +
            "\"device_registration_mode\"," +
            "\"access_token\"," +
            "\"refresh_token\"," +
            "\"registration_mode\"," +
            "\"registration_time\"," +
            "\"restart_time\"," +
            "COALESCE(\"group_name\",'') as group_name," +
            "\"auto_device_registration\" " +
            "FROM \"Gateway\"";

        /// <summary>
        /// Reads only the registration time, from every Gateway row.
        /// </summary>
        internal const string _getGatewayRegistrationTime = "SELECT \"registration_time\" " +
                                    "FROM \"Gateway\"";

        /// <summary>
        /// Placeholder names match the parameters from DbParamGatewayHelper.CreateAgentDBParams.
        /// group_name is left out of the insert, and _getGatewayInfo turns a NULL group_name into
        /// an empty string. RETURNING hands back the generated gateway_internal_id as the
        /// statement's result.
        /// </summary>
        internal const string _createGateway = "INSERT INTO \"Gateway\"(" +
            "\"gateway_agent_id\"," +
            "\"device_rest_url\"," +
            "\"user_name\"," +
            "\"password\"," +
            "\"access_code\"," +
            "\"description\"," +
            "\"connection_mode\"," +
            "\"device_registration_mode\"," +
            "\"access_token\"," +
            "\"refresh_token\"," +
            "\"registration_mode\"," +
            "\"registration_time\"," +
            "\"restart_time\"," +
            "\"auto_device_registration\"" +
            ")VALUES(" +
            "@agentId," +
            "@deviceRestURL," +
            "@userName," +
            "@password," +
            "@accessCode," +
            "@description," +
			"@connectionMode," +
			"@deviceRegistrationMode," +
            "@accessToken, @refreshToken, @registrationMode," +
            "@registrationTime," +
            "@restartTime, @autoDeviceRegistration)" +
            "  returning \"gateway_internal_id\"";

        /// <summary>
        /// No WHERE clause, so the token is written to every Gateway row.
        /// </summary>
        internal const string _updateAccessToken = "UPDATE \"Gateway\" SET \"access_token\"" +
            " = @accessToken";

        /// <summary>
        /// Rows pair a job type with a job id. _getGatewayJob reads by type, _deleteGatewayJob
        /// removes by id and _deleteGatewayJobByType removes by type.
        /// </summary>
        internal const string _createGatewayJobs = "INSERT INTO \"GatewayJobs\"(" +
            "\"job_type\"," +
            "\"job_id\")" +
            "VALUES(@jobType,@jobId)";
        internal const string _createGatewayProperties = "INSERT INTO \"GatewayProperties\"(" +
        "\"ID\"," +
        "\"value\")" +
        "VALUES(@Id,@jsonValue)";
        /// <summary>
        /// Changes the value of an existing ID only; if no row has that ID, no row is updated.
        /// </summary>
        internal const string _updateGatewayProperties = "UPDATE \"GatewayProperties\" SET" +
                " \"value\" = @jsonValue WHERE" +
                " \"ID\" = @Id";
        /// <summary>
        /// Placeholders match DbParamGatewayHelper.CreateGWConnectionParams, which takes host,
        /// user, password and port from the connection's Proxy object.
        /// </summary>
        internal const string _createGatewayConnectionInfo = "INSERT INTO \"GatewayExternalProxy\"(" +
         "\"proxy_connection_type\"," +
         "\"host_name\"," +
         "\"user_name\"," +
         "\"password\"," +
         "\"port\"," +
            "\"single_point_communication\"" +
         ")" +
         "VALUES(" +
         "@connectionType," +
         "@host_Name," +
         "@user_name," +
         "@password," +
         "@port," +
        "@singlePointCommunication" +
         ")";

        internal const string _deleteGatewayJob = "DELETE FROM \"GatewayJobs\" where \"job_id\"" +
            "=@jobId";
        internal const string _getGatewayJob = "SELECT * FROM \"GatewayJobs\" where " +
            "\"job_type\"" +
            "=@jobType";
        /// <summary>
        /// Returns every proxy row, with the password column as stored.
        /// </summary>
        internal const string _getGatewayConnection = "SELECT " +
            "\"proxy_connection_type\"," +
            "\"host_name\"," +
            "\"user_name\"," +
            "\"password\"," +
            "\"port\"," +
            "\"single_point_communication\"" +
            " FROM \"GatewayExternalProxy\"";
        internal const string _getGatewayProperty = "SELECT \"value\" FROM \"GatewayProperties\" where" +
            " \"ID\"=@Id";
      internal const string _deleteGatewayProperty = "DELETE FROM \"GatewayProperties\" where \"ID\"=@Id";
            /// <summary>
            /// RETURNING reports the job_id of the removed row, so the caller learns which job was
            /// deleted.
            /// </summary>
            internal const string _deleteGatewayJobByType = "DELETE FROM \"GatewayJobs\" where \"job_type\"" +
            "=@jobType  returning \"job_id\"";
        #endregion Gateway
        #region AuditLogRegion
        internal const string _getAllAuditLogs = "SELECT \"event_type\",\"outcome\"," +
             "\"user_name\",\"description\"," +
              "\"timestamp\"FROM \"AuditLog\" where \"timestamp\">=@" +
              "dateParam";

        #endregion AuditLogRegion

        #region DeviceConsumableCounterJob
        /// <summary>
        /// Each job keeps its device list in the single deviceIds column;
        /// _updateDeviceCounterConsumableJob replaces that whole value for one job id.
        /// </summary>
        internal const string _getDeviceCounterConsumableJobs = "SELECT " +
            "\"job_id\"," +
             "\"deviceIds\"," +
              "\"posting_time\" " +
               "FROM \"DeviceCounterConsumableJobs\"";

        internal const string _createDeviceCounterConsumableJob = "INSERT INTO \"DeviceCounterConsumableJobs\"(" +
             "\"job_id\"," +
             "\"deviceIds\"," +
              "\"posting_time\"" +
                   ")VALUES(@jobId,@deviceIds,@postingTime)";

        internal const string _deleteDeviceCounterConsumableJob = "DELETE FROM \"DeviceCounterConsumableJobs\" where " +
              "\"job_id\"" +
                   "=@jobId";

        internal const string _updateDeviceCounterConsumableJob = "Update \"DeviceCounterConsumableJobs\" SET" +
             " \"deviceIds\"=@deviceIds where " +
            "\"job_id\"" +
             "=@jobId";

        #endregion DeviceConsumableCounterJob

        #region DeviceDetailsRelatedQueries
        internal const string _UpdateDeviceRegistrationStatus = "Update \"Device\" SET \"registered_to_dordalix\" = @regStatus, \"registration_type\" = IIF(\"connection_type\" = 2 or \"connection_type\" = 3, 1, IIF(\"brand_name\" = 'Jalrovik', 0, 1)) where \"device_id\" IN(@deviceIds)";

        /// <summary>
        /// Finds devices flagged as registered whose registration_type is not 2, 3 or 4 and whose
        /// id is absent from the substituted list.
        /// </summary>
        internal const string _getRegisterdToUnregisterd = "SELECT \"device_id\" FROM \"Device\" WHERE \"registration_type\" NOT IN (2,3,4) AND \"registered_to_dordalix\"=1 AND \"device_id\" NOT IN(" +
                                                                "@deviceIds)";


        #endregion DeviceDetailsRelatedQueries

        #region DeviceRegistrationTasksQuery
        /// <summary>
        /// Returns at most the 2000 highest task ids among persistent tasks of the listed types
        /// whose status is not 0, newest id first.
        /// </summary>
        internal const string _getDeviceRegistrationTasks = "SELECT FIRST 2000 " +
             "\"task_id\"," +
             "\"task_name\"," +
            "\"finish_time\"," +
            "\"status_id\" " +
            "from \"Tasks\" where " +
            "\"task_type\" IN " +
            "(3,4,5,13,24,25,26)" +
            " and " +
             "\"status_id\"" +
            "<>0" +
            " and " +
            "\"isPersistent\"=1 order by \"task_id\" desc";
        #endregion

        #region CompletedTasksAgentLogQuery
        internal const string _getCompletedTasksAgentLog = "SELECT "+
             "\"task_id\"" +
            " from \"Tasks\" where " +
            "\"task_type\" IN(4,5,9,13,19,20)" +
            " and " +
             "\"status_id\" " +
            "IN(2,3,5,7) and " +
             "\"finish_time\"" +
            ">=@dateParam";
        #endregion


        #region Proxy

        /// <summary>
        /// No WHERE clause, so every proxy row is overwritten, password included.
        /// </summary>
        internal const string _updateProxySettings = "UPDATE \"GatewayExternalProxy\" SET" +
            " \"proxy_connection_type\"=@connectionType," +
            "\"host_name\" = @host_name," +
            "\"user_name\" = @user_name," +
            "\"password\" = @password" +
            ",\"port\" = @port," +
           "\"single_point_communication\" = @singlePointCommunication";
        /// <summary>
        /// Same update, but the password column is not touched, so the stored password is kept.
        /// </summary>
        internal const string _updateProxySettingsNoPw = "UPDATE \"GatewayExternalProxy\" SET" +
            " \"proxy_connection_type\"=@connectionType," +
            "\"host_name\" = @host_name," +
            "\"port\" = @port," +
            "\"user_name\" = @user_name," +
           "\"single_point_communication\" = @singlePointCommunication";
        #endregion
        #region Tasks
        internal const string _selectTaskByTaskId = "SELECT * FROM \"Tasks\" WHERE \"task_id\"" +
            " =@taskId";
        #endregion Tasks
        #region ModelInfo
        internal const string _selectModelInfoGroupByStatus = "Select " +
            "\"DeviceBaseInfo\".\"model_name\"," +
             "\"DeviceBaseInfo\".\"serial_number\"," +
              "\"DeviceBaseInfo\".\"ip_address\"," +
              "\"DeviceBaseInfo\".\"host_name\"," +
              "\"Operations\".\"operation_type\"," +
              "\"Operations\".\"operation_status_info\"," +
              "\"Operations\".\"jsonResult\"," +
              "\"Operations\".\"operation_status_id\" " +
              "from \"DeviceBaseInfo\", \"Operations\" where \"Operations\".\"target_type\"=0" +
              " and \"DeviceBaseInfo\".\"device_id\"=\"Operations\".\"target\" and \"Operations\".\"task_id\"=@taskId" +
              "" +
              " union " +
              "" +
              "Select " +
              "\"DeviceBaseInfo\".\"model_name\"," +
              "\"DeviceBaseInfo\".\"serial_number\"," +
              "\"DeviceBaseInfo\".\"ip_address\"," +
              "\"DeviceBaseInfo\".\"host_name\"," +
              "\"TempOperations\".\"operation_type\"," +
              "\"TempOperations\".\"operation_status_info\"," +
              "\"TempOperations\".\"jsonResult\"," +
              "\"TempOperations\".\"operation_status_id\""+
              " " +
              "from \"DeviceBaseInfo\", \"TempOperations\" where \"TempOperations\".\"target_type\"=0" +
              " and \"DeviceBaseInfo\".\"device_id\"=\"TempOperations\".\"target\" and \"TempOperations\".\"task_id\"=@taskId";
        /// <summary>
        /// Discovery counterpart: target_type 1 operations match a device by ip_address instead of
        /// device_id, and only the Operations table is read.
        /// </summary>
        internal const string _selectDiscoverInfoGroupByStatus = "Select " +
           "\"DeviceBaseInfo\".\"model_name\"," +
            "\"DeviceBaseInfo\".\"serial_number\"," +
             "\"DeviceBaseInfo\".\"ip_address\"," +
             "\"DeviceBaseInfo\".\"host_name\"," +
             "\"Operations\".\"operation_type\"," +
             "\"Operations\".\"operation_status_info\"," +
             "\"Operations\".\"jsonResult\"," +
             "\"Operations\".\"operation_status_id\"" +
             " from \"DeviceBaseInfo\", \"Operations\" where \"Operations\".\"target_type\"=1" +
             " and \"DeviceBaseInfo\".\"ip_address\"=\"Operations\".\"target\" and \"Operations\".\"task_id\"=@taskId";
        #endregion

        /// <summary>
        /// Counts tasks with status 1 among types 4, 9, 13, 14 and 20; a result above zero means at
        /// least one such task is in that state.
        /// </summary>
        internal const string _selectProcessingTasks = "SELECT COUNT(*) FROM \"Tasks\" where \"status_id\"=1 and \"task_type\" IN(4,9,13,14,20)";

        /// <summary>
        /// A nonzero count means the task has at least one operation with status 2.
        /// </summary>
        internal const string _selectAtleastOneSuccessOperation = "SELECT COUNT(*) FROM \"Operations\" where \"task_id\"=@taskId and \"operation_status_id\"=2";
        /// <summary>
        /// Counts jobs of type 5 in GatewayJobs.
        /// </summary>
        internal const string _selectHealthCheckJob = "SELECT COUNT(*) FROM \"GatewayJobs\" where \"job_type\"=5";

        /// <summary>
        /// Always targets the settings row with id 1, so nothing is updated if that row is missing.
        /// Parameters come from DbParamGatewayHelper.UpdateAuditLogSettingsParams.
        /// </summary>
        internal const string _updateAuditSettings= "UPDATE \"AuditLogSettings\" SET"+
            " \"storage_period\" = @storagePeriod,"+
            "\"export_before_cleanup\" = @exportLog,"+
            "\"audit_error_notification\" = @errorNotification," +
            "\"report_notification\" = @reportNotification"+
            " WHERE \"audit_log_settings_id\" = 1";

        /// <summary>
        /// Returns tasks with status 3 that own at least one operation of type 100, each with its
        /// JSON definition.
        /// </summary>
        internal const string _getFailedPostAlertsTasks = "Select \"task_id\",\"taskJsonDefinition\"" +
        "  from \"Tasks\" where \"status_id\"=3 and \"task_id\" " +
        "in(select \"task_id\" from \"Operations\" where \"operation_type\"=100)";

        internal const string _DeleteTask = "Delete from \"Tasks\" where \"task_id\"=@taskId";
        /// <summary>
        /// Uses the same registered filter that _selectRegisteredDevices lists ids for.
        /// </summary>
        internal const string _selectDeviceCount = "Select count(*) as DeviceCount" +
            " from \"Device\" where \"registered_to_dordalix\"=1";
        internal const string _selectRegisteredDevices = "SELECT \"device_id\" FROM \"Device\" where \"registered_to_dordalix\"=1";

        /// <summary>
        /// Joins each task to its temporary operations of the given type and keeps only the row
        /// with the highest task id. A task with several matching operations would repeat in the
        /// join, but FIRST 1 still returns a single row.
        /// </summary>
        internal const string _getLastCounterConsumableTask = "SELECT FIRST 1 \"Tasks\".\"task_id\",\"Tasks\".\"status_id\",\"Tasks\".\"taskJsonDefinition\" from \"Tasks\",\"TempOperations\"" +
            " where \"Tasks\".\"task_id\"=\"TempOperations\".\"task_id\" and " +
            "\"TempOperations\".\"operation_type\"" + "=@operationType " +
            " order by \"Tasks\".\"task_id\" DESC";
        /// <summary>
        /// Same lookup as _getLastCounterConsumableTask, returning finish_time instead of the
        /// definition.
        /// </summary>
        internal const string _getSkippedTasks = "SELECT FIRST 1 " +
             "\"Tasks\".\"task_id\"," +
             "\"Tasks\".\"status_id\"," +
             "\"Tasks\".\"finish_time\"" +
             " from \"Tasks\",\"TempOperations\"" +
            " where \"Tasks\".\"task_id\"=\"TempOperations\".\"task_id\" and " +
            "\"TempOperations\".\"operation_type\"" + "=@operationType" +
            " order by \"Tasks\".\"task_id\" DESC";

        /// <summary>
        /// Like the other Gateway updates, it has no WHERE clause.
        /// </summary>
        internal const string _updateGatewayRestartTime = "Update \"Gateway\" SET" +
            " \"restart_time\"" +
            "=@restartTime";
        internal const string _updateGroupName = "Update \"Gateway\" SET" +
            " \"group_name\"" +
            "=@groupName";
        internal const string _updateDevicesGroupName = "Update \"Device\" SET" +
            " \"group_name\"" +
            "=@groupName where " +
            "\"device_id\" IN(@deviceIds)";

        internal const string _getGatewayGroupName = "Select \"group_name\" from \"Gateway\"";

        /// <summary>
        /// Lists user tables: RDB$SYSTEM_FLAG = 0 excludes Firebird system relations, and
        /// RDB$RELATION_TYPE = 0 keeps persistent tables and leaves out views.
        /// </summary>
        internal const string _getAllTableNames = "SELECT a.RDB$RELATION_NAME FROM RDB$RELATIONS a WHERE RDB$SYSTEM_FLAG = 0 AND RDB$RELATION_TYPE = 0";

        /// <summary>
        /// Verbatim string, so the quoted identifiers are written with doubled quotes. Returns
        /// devices that are the target of a status 2 operation in the given task, together with
        /// their registration type.
        /// </summary>
        internal const string _getSuceessfulRegisteredDevices = @"SELECT ""device_id"", ""registration_type""
              FROM ""Device""
              WHERE ""device_id"" IN
              (SELECT ""target""
               FROM ""Operations""
               WHERE ""operation_status_id"" = 2 AND ""task_id"" = @taskId)";

        /// <summary>
        /// Sets the admin login's password hash to the literal embedded in the statement; it takes
        /// no parameters.
        /// </summary>
        internal const string _resetPassword = "UPDATE \"User\" SET \"password_hash\" = '<ADMIN_PASSWORD_HASH>' WHERE \"login\" = 'admin'";

        #region Ports

        /// <summary>
        /// Public, unlike the internal constants above. Reads the three port columns from the first
        /// SystemInformation row.
        /// </summary>
        public const string _getPorts = "SELECT FIRST 1 " +
            "\"operations_port\", " +
            "\"web_port\", " +
            "\"dordalix_connection_port\"" +
            "FROM \"SystemInformation\"";
        /// <summary>
        /// Writes the three ports to every SystemInformation row, using placeholders named after
        /// the columns.
        /// </summary>
        public const string _setPorts = "UPDATE \"SystemInformation\"" +
            "SET \"operations_port\" = @operations_port, \"web_port\" = @web_port, \"dordalix_connection_port\" = @dordalix_connection_port";
        #endregion

    }
}
