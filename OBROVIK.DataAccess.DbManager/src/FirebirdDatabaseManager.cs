using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Runtime.InteropServices;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using FirebirdSql.Data.Services;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Log;
using OBROVIK.Utility.Common.Security;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.DomainModel.Connection;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using OBROVIK.Utility.Resources;

namespace OBROVIK.DataAccess.DbManager
{
    public class FirebirdDatabaseManager : DatabaseManager
    {
        private static ILogger<FirebirdDatabaseManager> _logger = Logger.Create<FirebirdDatabaseManager>();
        
        private static readonly string pathLibFbSoFile = Path.Combine(Directory.GetCurrentDirectory(), "lib", "runtimes", "ubuntu.16.04-x64", "native", "libfbembed.so.2.5.4");

        private static IEncryption encryptor = EncryptWithRijndaelAlgorithm.Instance;

        /// <summary>
        /// OBROVIK project ID.
        /// </summary>
        private const string projectKey = "OBROVIK";
        private const int projectId = 0;

        /// <summary>
        /// Path to folder with main database schema SQL file for OBROVIK.
        /// </summary>
        private const string pathSchemaFolder = "Scripts.Firebird.Schema";

        /// <summary>
        /// Name of main database schema SQL file for OBROVIK.
        /// </summary>
        private const string pathSchemaMain = "Scripts.Firebird.Schema";

        /// <summary>
        /// Path to SQL file with default database data for OBROVIK.
        /// </summary>
        private const string pathSqlDefaults = "Scripts.Firebird.DML";

        /// <summary>
        /// Path to folder with database migration SQL for OBROVIK.
        /// </summary>
        private const string pathMigrationFolder = "Scripts.Firebird.Migration";

        /// <summary>
        /// The data source used to connect to the server.
        /// </summary>
        /// <remarks>
        /// Corresponds to DataSource connection string parameter
        /// </remarks>
        private const string fbDataSource = "localhost";

        /// <summary>
        /// Port used to connect to the Firebird server.
        /// </summary>
        /// <remarks>
        /// Corresponds to Port connection string parameter
        /// </remarks>
        private const int fbPort = 3050;

        /// <summary>
        /// Username to use when authenticating against the Firebird database.
        /// </summary>
        /// <remarks>
        /// Corresponds to User connection string parameter
        /// </remarks>
        private const string fbUser = "SYSDBA";

        /// <summary>
        /// Password to use when authenticating against the Firebird database.
        /// </summary>
        /// <remarks>
        /// Corresponds to Password connection string parameter
        /// </remarks>
        private const string fbPass = "masterkey";

        /// <summary>
        /// Database character set.
        /// </summary>
        /// <remarks>
        /// Corresponds to Charset connection string parameter
        /// </remarks>
        private const string fbCharset = "NONE";

        private static bool IsWindowsOs = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

        /// <summary>
        /// Resource manager to access embedded resources.
        /// </summary>
        private EmbeddedResourceManager _resourceManager = new EmbeddedResourceManager(typeof(MsSqlDatabaseManager).Assembly);

        /// <summary>
        /// Initializes a new instance of the <see cref="FirebirdDatabaseManager"/> class.
        /// </summary>
        /// <param name="dbSettings">The database settings.</param>
        public FirebirdDatabaseManager(DatabaseSettings dbSettings) : base(dbSettings)
        {
        }

        /// <summary>
        /// Gets the internal path to database file.
        /// </summary>
        /// <value>The internal path to database file.</value>
        private string InternalPathDbFile => GetInternalPathDbFile(DefaultDatabaseName);

        /// <summary>
        /// Gets the external path to database file.
        /// </summary>
        /// <value>The external path to database file.</value>
        private string ExternalPathDbFile => "/var/lib/firebird/2.5/data/" + DefaultDatabaseName + ".fdb";

        /// <summary>
        /// Gets the maximum size of the database in bytes (2GB).
        /// </summary>
        /// <value>The maximum size of the database.</value>
        public override long MaxDatabaseSize => 2147483648L;

        /// <summary>
        /// Logs the connection string.
        /// </summary>
        public override sealed void LogConnectionString()
        {
            _logger.SecureLogInformation($"LogConnectionString(): Connection string: {GetConnectionString(true):hidden}");
        }

        /// <summary>
        /// Gets the connection string to the database.
        /// </summary>
        public sealed override string GetConnectionString()
        {
            return GetConnectionString(false) + ";NOWAIT=NO";
        }

        /// <summary>
        /// Check if database needs migration.
        /// </summary>
        /// <param name="version">The DB version.</param>
        /// <returns>
        /// True - if database needs migration.
        /// </returns>
        public override bool IsNeedMigrations(DbVersion version) =>
            IsNeedMigrations(version[projectKey], pathMigrationFolder, _resourceManager);

        /// <summary>
        /// Migrates the database.
        /// </summary>
        /// <param name="version">The version.</param>
        public sealed override void MigrateDatabase(DbVersion version)
        {
            using (var connection = new FbConnection(GetConnectionString()))
            {
                connection.Open();

                MigrateDatabase(version, connection);
            }
        }

        /// <summary>
        /// Check connection to the database.
        /// </summary>
        /// <returns>Connection test result</returns>
        public sealed override ConnectionTestResult CheckConnection()
        {
            if (IsWindowsOs)
            {
                return new ConnectionTestResult { Status = Status.Successful };
            }

            try
            {
                var dbServerProperties = new FbServerProperties(GetConnectionString(false));
                var version = dbServerProperties.GetServerVersion();

                System.Console.WriteLine($"Firebird version: {version}");
            }
            catch (Exception ex)
            {
                _logger.LogError($"CheckConnection(): Error occurred during checking connection to database: {ex.ToString()}");

                var previousColor = System.Console.ForegroundColor;
                System.Console.ForegroundColor = ConsoleColor.Red;
                System.Console.WriteLine($"Error occurred during checking connection to database: {ex.ToString()}");
                System.Console.ForegroundColor = previousColor;

                return new ConnectionTestResult { Status = Status.FailureMajor, Description = ex.Message, ConnectionString = GetConnectionString(true), Suggestion = "str_lbl_db_suggestion_defaults" };
            }

            return new ConnectionTestResult { Status = Status.Successful };
        }

        /// <summary>
        /// Creates the database.
        /// </summary>
        public sealed override void CreateDatabase()
        {
            if (IsWindowsOs)
            {
                if (File.Exists(InternalPathDbFile))
                {
                    throw new InvalidOperationException($"The database could not be created. Firebird database file already exists: {InternalPathDbFile}");
                }
                else
                {
                    string fileDirectory = Path.GetDirectoryName(InternalPathDbFile);

                    if (!Directory.Exists(fileDirectory))
                    {
                        Directory.CreateDirectory(fileDirectory);
                    }
                }
            }

            try
            {
                //Create firebird database
                FbConnection.CreateDatabase(GetConnectionString(), overwrite: false);
            }
            catch (Exception ex)
            {
                throw new DbCreationException($"FirebirdSQL database cannot be created: {ex.Message}", ex);
            }

            using (var connection = new FbConnection(GetConnectionString()))
            {
                connection.Open();

                var script = LoadSql(NameMainFile, pathSchemaMain, _resourceManager);

                //Create tables, indexes, etc.
                ExecuteScript(connection, script);

                Console.WriteLine("Applying defaults data...");
                _logger.LogInformation("CreateDatabase(): Applying defaults data...");

                var scriptDefaults = LoadSql(FileNameSqlDefaults, pathSqlDefaults, _resourceManager);
                ExecuteScript(connection, scriptDefaults);

                SetInitialDatabaseVersion(connection);

                //MigrateDatabase
                MigrateDatabase(GetDatabaseVersion(), connection);
            }
        }

        /// <summary>
        /// Try update database name to default.
        /// Occurs when the database connection is changed at runtime and a database with the new name is created.
        /// </summary>
        /// <param name="oldDbName">The old database name. It always has 'string.Empty' value if renaming failed.</param>
        /// <param name="newDbName">The new database name. It always has 'string.Empty' value if renaming failed.</param>
        public sealed override bool TryUpdateDatabaseName(out string oldDbName, out string newDbName)
        {
            oldDbName = string.Empty;
            newDbName = string.Empty;

            if (!IsWindowsOs)
            {
                _logger.LogWarning("TryUpdateDatabaseName(): Not Windows PC. Unable to update name for external database");
            }
            else
            {
                if (PreviousDatabaseNames?.Count > 0)
                {
                    foreach (var prevDbName in PreviousDatabaseNames)
                    {
                        if (CheckDatabaseExist(prevDbName))
                        {
                            try
                            {
                                File.Move(GetInternalPathDbFile(prevDbName), GetInternalPathDbFile(DefaultDatabaseName));
                                oldDbName = prevDbName;
                                newDbName = DefaultDatabaseName;
                                return true;
                            }
                            catch (Exception ex)
                            {
                                _logger.LogError($"TryUpdateDatabaseName(): Error occurred during updating '{prevDbName}' database name to '{DefaultDatabaseName}': {ex}");
                                return false;
                            }
                        }
                        else
                        {
                            _logger.LogDebug($"TryUpdateDatabaseName(): '{prevDbName}' database not exists");
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the database version.
        /// </summary>
        /// <returns>Database version.</returns>
        public override DbVersion GetDatabaseVersion()
        {
            var dbVersion = GetDbVersionByProjectVersionId(projectId);

            if (!string.IsNullOrWhiteSpace(dbVersion))
            {
                var version = new DbVersion(projectKey, int.Parse(dbVersion));
                return version;
            }

            return null;
        }

        /// <summary>
        /// Do values depending on the environment that must be updated when the system starts.
        /// </summary>
        public override void OnStartupDbValuesUpdate()
        {
            using (var connection = new FbConnection(GetConnectionString()))
            {
                connection.Open();

                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = DbManagerQueries.OnStartupDbValuesUpdateFirebird();

                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Executes the migration scripts.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="migrationFiles">The migration files.</param>
        /// <param name="pathMigrationFolder">The migration folder.</param>
        /// <param name="resourceManager">The resource manager.</param>
        protected sealed override void ExecuteMigrationScripts(DbConnection connection, IEnumerable<string> migrationFiles, string pathMigrationFolder, EmbeddedResourceManager resourceManager, int projectVersionId)
        {
            Console.WriteLine("Applying migration scripts...");
            _logger.LogInformation("ExecuteMigrationScripts(): Applying migration scripts...");

            foreach (var file in migrationFiles)
            {
                ExecuteMigrationScript(connection, file, pathMigrationFolder, resourceManager, projectVersionId);
            }
        }

        /// <summary>
        /// Checks database exists.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>True - if database exists, false - if not exists</returns>
        protected sealed override bool CheckDatabaseExist(string databaseName)
        {
            if (IsWindowsOs)
            {
                return File.Exists(GetInternalPathDbFile(databaseName));
            }

            using (var connection = new FbConnection(GetConnectionString()))
            {
                try
                {
                    connection.Open();

                    var dbInfo = new FbDatabaseInfo(connection);
                    string dbId = dbInfo.GetDbId();

                    Console.WriteLine($"Firebird DB: {dbId}");
                    _logger.LogInformation($"CheckDatabaseExist(): Firebird DB: {dbId}");

                    if (!string.IsNullOrEmpty(dbId))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("CheckDatabaseExist(): " + ex.Message);
                }
            }

            return false;
        }

        /// <summary>
        /// Drops the OBROVIK database with backup.
        /// Corrupted database is renamed to '{DatabaseName}_corrupted_{yyyyMMddHmmss}'.
        /// </summary>
        /// <returns>True - if database exists, false - if not exists</returns>
        public sealed override bool DropDatabaseWithBackup()
        {
            if (IsWindowsOs && DbSettings.DatabaseType == DatabaseType.Embedded)
            {
                try
                {
                    //Clear all pools.
                    FbConnection.ClearAllPools();

                    string newDbName = $"{DefaultDatabaseName}_corrupted_{DateTime.Now.ToString("yyyyMMddHmmss")}";
                    File.Move(GetInternalPathDbFile(DefaultDatabaseName), GetInternalPathDbFile(newDbName));

                    string message = $"'{DefaultDatabaseName}' is corrupted. The damaged database is renamed to '{newDbName}'";

                    var previousColor = Console.ForegroundColor;
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine(message);
                    Console.ForegroundColor = previousColor;

                    _logger.LogError($"DropObrovikDatabaseWithBackup(): {message}");

                    return true;
                }
                catch (Exception ex)
                {
                    _logger.LogError($"DropObrovikDatabaseWithBackup(): Error occurred during dropping '{DefaultDatabaseName}' database with backup: {ex}");
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the initial database version.
        /// </summary>
        /// <param name="connection">The connection.</param>
        protected virtual void SetInitialDatabaseVersion(DbConnection connection)
        {
            SetInitialDbVersionByProjectVersionId(connection, projectId);
        }

        /// <summary>
        /// Migrates the database to version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="connection">The connection.</param>
        protected virtual void MigrateDatabase(DbVersion version, DbConnection connection)
        {
            MigrateDatabase(connection, version[projectKey], pathMigrationFolder, _resourceManager, projectId);
        }

        /// <summary>
        /// Check for database version exists.
        /// </summary>
        /// <param name="versionId">The version identifier.</param>
        protected string GetDbVersionByProjectVersionId(int versionId)
        {
            using (var connection = new FbConnection(GetConnectionString()))
            {
                connection.Open();

                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = DbManagerQueries.GetVersionIfExistsQuery(versionId);

                    return cmd.ExecuteScalar()?.ToString();
                }
            }
        }

        /// <summary>
        /// Gets the connection string to the database.
        /// </summary>
        private string GetConnectionString(bool encryptPassword)
        {
            var connectionString = new FbConnectionStringBuilder();

            if (IsWindowsOs)
            {
                connectionString.ServerType = FbServerType.Embedded;
                connectionString.DataSource = fbDataSource;
                connectionString.Port = fbPort;
                connectionString.UserID = fbUser;
                connectionString.Password = encryptPassword ? encryptor.Encrypt(fbPass) : fbPass;
                connectionString.Database = InternalPathDbFile;

                if (IntPtr.Size == 8)
                {
                    connectionString.ClientLibrary = Path.Combine(Directory.GetCurrentDirectory(), "lib", "fembed", "x64", "fbembed.dll");
                }
                else
                {
                    connectionString.ClientLibrary = Path.Combine(Directory.GetCurrentDirectory(), "lib", "fembed", "x86", "fbembed.dll");
                }
            }
            else
            {
                connectionString.ServerType = FbServerType.Default;

                if (string.IsNullOrEmpty(DbSettings.Server) || DbSettings.Server == "(local)")
                {
                    connectionString.DataSource = fbDataSource;
                }
                else
                {
                    connectionString.DataSource = DbSettings.Server;
                }

                if (DbSettings.PortNumber != null && DbSettings.PortNumber != 0)
                {
                    connectionString.Port = (int)DbSettings.PortNumber;
                }
                else
                {
                    connectionString.Port = fbPort;
                }

                if (string.IsNullOrEmpty(DbSettings.UserID))
                {
                    connectionString.UserID = fbUser;
                }
                else
                {
                    connectionString.UserID = DbSettings.UserID;
                }

                if (string.IsNullOrEmpty(DbSettings.Password))
                {
                    connectionString.Password = encryptPassword ? encryptor.Encrypt(fbPass) : fbPass;
                }
                else
                {
                    connectionString.Password = encryptPassword ? encryptor.Encrypt(DbSettings.Password) : DbSettings.Password;
                }

                connectionString.Database = ExternalPathDbFile;

                //Path to libfbembed library
                connectionString.ClientLibrary = pathLibFbSoFile;
            }

            connectionString.Dialect = 3;
            connectionString.Charset = fbCharset;
            connectionString.ConnectionLifeTime = 10;
            connectionString.Pooling = true;
            connectionString.MinPoolSize = 0;
            connectionString.MaxPoolSize = 100;
            connectionString.PacketSize = 8192;
            connectionString.IsolationLevel = IsolationLevel.ReadCommitted;

            return connectionString.ToString();
        }

        /// <summary>
        /// Gets the internal path to database file.
        /// </summary>
        /// <returns>Path to database file.</returns>
        private string GetInternalPathDbFile(string dbFileName)
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "database", "Firebird", dbFileName.ToUpper() + ".fdb");
        }

        /// <summary>
        /// Executes the migration script.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="file">The file.</param>
        /// <param name="pathMigrationFolder">The migration folder.</param>
        /// <param name="resourceManager">The resource manager.</param>
        private void ExecuteMigrationScript(DbConnection connection, string file, string pathMigrationFolder, EmbeddedResourceManager resourceManager, int projectVersionId)
        {
            using (var cmd = connection.CreateCommand())
            {
                var newVersion = GetMigrationFileVersion(file);

                if (newVersion != null)
                {
                    int version = (int)newVersion;

                    var script = LoadSql(file, pathMigrationFolder, resourceManager);

                    _logger.LogInformation($"Starting execution of migration script number: {version}");

                    ExecuteScript(cmd.Connection, script, projectVersionId, version);

                    _logger.LogInformation($"Database updated to version: {version}");
                }
            }
        }

        /// <summary>
        /// Executes the script.
        /// </summary>
        private void ExecuteScript(DbConnection connection, string script, int projectVersionId = 0, int version = 0)
        {
            var fbScript = new FbScript(script);
            fbScript.Parse();

            string SqlCommand = "";

            using (var transaction = connection.BeginTransaction())
            {
                using (var cmd = connection.CreateCommand())
                {
                    try
                    {
                        cmd.Transaction = transaction;

                        foreach (FbStatement st in fbScript.Results)
                        {
                            SqlCommand = st.Text;

                            cmd.CommandText = st.Text;
                            cmd.ExecuteNonQuery();
                        }

                        if (version > 0)
                        {
                            UpdateDbVersionByProjectVersionId(connection, transaction, projectVersionId, version);
                        }

                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();

                        throw new SqlStatementException("Bad SQL statement", SqlCommand, ex);
                    }
                }
            }
        }
    }
}
