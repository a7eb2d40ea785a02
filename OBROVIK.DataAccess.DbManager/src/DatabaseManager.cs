/*
 * Abstract base for database managers: it holds the DatabaseSettings and shared helpers, and
 * leaves provider-specific work to subclasses (connection strings, creation, existence checks,
 * version reading, running scripts, dropping with backup). Migrations are driven by embedded
 * resource names of the form "platform-N.sql": names whose N is above the current version are
 * sorted by N and passed to ExecuteMigrationScripts, and IsNeedMigrations builds the same list
 * only to ask whether it is non-empty. CheckDatabase combines the existence check with a version
 * read and drops a database whose version cannot be read. Version rows are written through
 * DbManagerQueries, inside the caller's transaction for updates.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Utility.Common.Log;
using OBROVIK.Utility.DomainModel.Connection;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using OBROVIK.Utility.Resources;

namespace OBROVIK.DataAccess.DbManager
{
    /// <summary>
    /// <see cref="DatabaseManager"/> is the abstract class that defines base methods for Database management.
    /// includes:
    /// -> CheckConnection
    /// -> DatabaseExists
    /// -> GetDatabaseVersion
    /// -> CreateDatabase
    /// </summary>
    public abstract class DatabaseManager : IDatabaseManager
    {
        /// <summary>
        /// This constant stores the current version number of the project database.
        /// </summary>
        protected const int BaseVersion = 10;

        protected const string NameMainFile = "Main.sql";

        protected const string FileNameSqlDefaults = "Defaults.sql";

        public abstract void LogConnectionString();

        public abstract string GetConnectionString();

        public abstract ConnectionTestResult CheckConnection();

        public abstract void CreateDatabase();

        public abstract bool TryUpdateDatabaseName(out string oldDbName, out string newDbName);

        /// <summary>
        /// The protected overload below takes a plain version number, migration folder and resource
        /// manager, and answers true when at least one pending migration script exists.
        /// </summary>
        public abstract bool IsNeedMigrations(DbVersion version);

        public abstract void MigrateDatabase(DbVersion version);

        /// <summary>
        /// Receives file names already filtered to versions above the current one and sorted
        /// ascending by number, so scripts can be run in the order given.
        /// </summary>
        protected abstract void ExecuteMigrationScripts(DbConnection connection,
            IEnumerable<string> migrationFiles,
            string pathMigrationFolder,
            EmbeddedResourceManager resourceManager,
            int projectVersionId);

        protected abstract bool CheckDatabaseExist(string databaseName);

        /// <summary>
        /// Gets max allowable database size in bytes.
        /// </summary>
        public virtual long MaxDatabaseSize => long.MaxValue;

        /// <summary>
        /// Gets database settings.
        /// </summary>
        protected DatabaseSettings DbSettings { get; private set; }

        /// <summary>
        /// Gets default OBROVIK database name.
        /// </summary>
        protected virtual string DefaultDatabaseName => "ndmdb";

        /// <summary>
        /// Gets the list of all previous database names.
        /// </summary>
        protected virtual List<string> PreviousDatabaseNames => new List<string>
        {
            // back compatibility for previously used database names
            "playground"
        };

        public abstract DbVersion GetDatabaseVersion();

        public abstract void OnStartupDbValuesUpdate();

        /// <summary>
        /// Initializes <see cref="DatabaseManager"/>.
        /// </summary>
        protected DatabaseManager(DatabaseSettings dbSettings)
        {
            DbSettings = dbSettings;
        }

        /// <summary>
        /// Checks if the database exists.
        /// </summary>
        public bool IsDatabaseExist => CheckDatabaseExist(DefaultDatabaseName);

        /// <summary>
        /// Soft Check if the database is there already. In case the DatabaseVersion is undefined it means that DB is corrupted or TC version is outdated and the
        /// currently used DB file should be dropped with creating the backup file. Afterwards it emits false, so the new DB file will be created further.
        /// </summary>
        public bool CheckDatabase()
        {
            var res = CheckDatabaseExist(DefaultDatabaseName);

            // The version is read only when the database exists. A null version triggers the drop,
            // and a successful drop returns false so the caller treats the database as absent and
            // creates a new one; if the drop fails, the true from the existence check is still
            // returned.
            if (res && GetDatabaseVersion() == null)
            {
                if (DropDatabaseWithBackup())
                {
                    return false;
                }
            }

            return res;
        }

        public void ShutdownFirebirdDb()
        {
            // Does nothing for other database types. Pool-clearing errors are logged and printed
            // in red rather than rethrown, so shutdown continues.
            if (DbSettings.DatabaseType == DatabaseType.Firebird)
            {
                try
                {
                    Console.WriteLine("Shutdown Firebird SQL database connections...");
                    _logger.LogInformation("Shutdown Firebird SQL database connections...");
                    FbConnection.ClearAllPools();
                }
                catch (Exception ex)
                {
                    _logger.LogError($"Shutdown Firebird SQL database connections: {ex}");
                    // The console colour is saved and restored so later output is not left red.
                    var color = Console.ForegroundColor;
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine($"Shutdown Firebird SQL database connections: {ex}");
                    Console.ForegroundColor = color;
                }
            }
            
        }

        protected bool IsNeedMigrations(int version, string pathMigrationFolder, EmbeddedResourceManager resourceManager)
        {
            var migrationFiles = GetMigrationFiles(version, pathMigrationFolder, resourceManager);
            if (migrationFiles != null && migrationFiles.Any()) return true;

            return false;
        }

        protected bool MigrateDatabase(DbConnection connection, int version, string pathMigrationFolder, EmbeddedResourceManager resourceManager, int projectVersionId)
        {
            var migrationFiles = GetMigrationFiles(version, pathMigrationFolder, resourceManager);
            // The list is a lazy LINQ query, so Any() and then the script runner each enumerate
            // it, listing and parsing the resource names again. Returns true only when scripts
            // were handed to ExecuteMigrationScripts.
            if (migrationFiles.Any())
            {
                ExecuteMigrationScripts(connection, migrationFiles, pathMigrationFolder, resourceManager, projectVersionId);
                return true;
            }

            return false;
        }

        protected int? GetMigrationFileVersion(string migrationFileName)
        {
            try
            {
                // Example: "platform-12.sql" becomes "12" and parses to 12. A name such as
                // "platform-12a.sql" throws a FormatException, which is logged and printed, and
                // null is returned.
                return int.Parse(migrationFileName.Replace("platform-", "").Replace(".sql", ""));
            }
            catch (Exception ex)
            {
                _logger.LogError($"GetMigrationFileVersion(): Version number cannot be obtained from {migrationFileName} - {ex.Message}");
                var color = Console.ForegroundColor;
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine($"[ERROR] Version number cannot be obtained from [{migrationFileName}]");
                Console.WriteLine(ex.Message);
                Console.ForegroundColor = color;
            }

            // In GetMigrationFiles a null compares as not greater than the version, so a file
            // whose number cannot be parsed is left out of the migration list.
            return null;
        }

        protected string LoadSql(string fileName, string path, EmbeddedResourceManager resourceManager)
        {
            // A missing file yields an empty string, not null or an exception, so callers get
            // empty SQL.
            var sql = string.Empty;
            if (resourceManager.IsFileExists(fileName, path))
            {
                sql = resourceManager.ReadAllText(fileName, path);
            }

            return sql;
        }

        protected void UpdateDbVersionByProjectVersionId(DbConnection connection, DbTransaction tran, int projectVersionId, int version)
        {
            // update existing db version in DB
            using (var versionUpdateCmd = connection.CreateCommand())
            {
                versionUpdateCmd.CommandText = DbManagerQueries.GetUpdateDbVersionQuery(projectVersionId, version);
                // Enlisting in the caller's transaction means the version change commits or rolls
                // back together with the migration scripts. The affected-row count is ignored, so
                // an absent row for projectVersionId goes unnoticed.
                versionUpdateCmd.Transaction = tran;
                versionUpdateCmd.ExecuteNonQuery();
            }
        }

        protected void SetInitialDbVersionByProjectVersionId(DbConnection connection, int projectVersionId)
        {
            // set initial version of PrjPlatform
            Console.WriteLine($"Set initial database version: {BaseVersion}");
            _logger.LogInformation($"SetInitialDbVersionByProjectVersionId(): Set initial database version: {BaseVersion}");
            using (var versionWriteCmd = connection.CreateCommand())
            {
                // Inserts BaseVersion (10) as the starting version. No transaction is attached, so
                // the insert stands alone.
                versionWriteCmd.CommandText = DbManagerQueries.GetAddDbVersionQuery(projectVersionId, BaseVersion);
                versionWriteCmd.ExecuteNonQuery();
            }
        }

        public abstract bool DropDatabaseWithBackup();

        /// <summary>
        /// Static, so one logger is shared by every manager instance.
        /// </summary>
        private static ILogger<DatabaseManager> _logger = Logger.Create<DatabaseManager>();

        private IEnumerable<string> GetMigrationFiles(int version, string pathMigrationFolder, EmbeddedResourceManager resourceManager)
        {
            // Example: with version 10 and resources "platform-9.sql", "platform-12.sql",
            // "platform-11.sql" and "readme.sql", the result is platform-11 then platform-12. The
            // ordering is by parsed number, so platform-9 would come before platform-10, unlike
            // plain string order.
            return resourceManager.GetFileNames(pathMigrationFolder)
                    .Where(name => name.StartsWith("platform-", StringComparison.OrdinalIgnoreCase) && name.EndsWith(".sql", StringComparison.OrdinalIgnoreCase))
                    .Where(name => GetMigrationFileVersion(name) > version)
                    .OrderBy(name => GetMigrationFileVersion(name));
        }
    }
}
