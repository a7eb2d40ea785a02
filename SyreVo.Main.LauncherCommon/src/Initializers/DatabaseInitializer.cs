/*
 * Decides which database the launcher should use, checks that it can be reached, and brings it to
 * a usable state by migrating an existing database or creating a new one. The public
 * InitializeDatabase overload with out parameters wraps the protected virtual one. That inner
 * method reads the reset marker and migration file, may switch an unselected type to the internal
 * GWDB, forces Internal for the PROFESSIONAL feature set, and then checks the connection. The
 * outcome is kept in CachedDatabaseConnectionStatus, which DoubleCheckDatabaseConnection later
 * re-verifies only while it is still true. Failures are caught in the wrapper, printed in colour,
 * and turned into the isFatal and dbCorrupted flags.
 */
using System;
using System.IO;
using OBROVIK.DataAccess.DbManager;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Utility.DomainModel;
using OBROVIK.Utility.DomainModel.Connection;
using OBROVIK.Utility.DomainModel.FeatureSupport;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using Newtonsoft.Json;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Utility.DomainModel.Event.EventArgsModel;
using SyreVo.Main.LauncherCommon.Helpers;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.GWSetup.Enum;

namespace SyreVo.Main.LauncherCommon.Initializers
{
    public class DatabaseInitializer
    {
        #region Fields
        /// <summary>
        /// Console writer used for all status and error output; callers set Console.ForegroundColor
        /// around its calls to colour the messages.
        /// </summary>
        protected ConsoleLog<DatabaseInitializer> console;
        #endregion

        #region Properties
        /// <summary>
        /// Result of the last initialization attempt. It is reset to false at the start of each
        /// wrapped InitializeDatabase call, and DoubleCheckDatabaseConnection can only keep it true
        /// or lower it to false, never raise it.
        /// </summary>
        public bool CachedDatabaseConnectionStatus { get; private set; }
        #endregion


        #region Constructors
        public DatabaseInitializer()
        {
            console = new ConsoleLog<DatabaseInitializer>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs the whole decision and setup sequence and returns whether the connection check
        /// succeeded. A true result also means the database was migrated or created, since those
        /// steps run only after a successful check. Exceptions from any step propagate to the
        /// wrapping overload.
        /// </summary>
        protected virtual bool InitializeDatabase(Bootstrapper bootstrapper)
        {
            Configuration config = bootstrapper.GetConfiguration();
            FeatureSet featureSet = bootstrapper.GetFeatureSet();
            DatabaseSettings dbConfig = config.GetDatabaseConfig();
            // Stays null unless the terminate marker file exists; it decides below whether an
            // existing GWDB file is deleted instead of reused.
            GWResetEventModel gWResetEventModel = null;


            // The marker file is read once and deleted right away, so a reset request applies to
            // this start only.
            if (File.Exists(GetTerminateGWJsonFile()))
            {
                gWResetEventModel = JsonConvert.DeserializeObject<GWResetEventModel>(File.ReadAllText(GetTerminateGWJsonFile()));
                File.Delete(GetTerminateGWJsonFile());
            }

            // Only when no database type has been chosen does the code look at local files to pick
            // one; an already configured type is left as it is here.
            if (dbConfig.DatabaseType == DatabaseType.None)
            {
                // Reset takes priority: the local GWDB file is deleted and the type stays None,
                // unless the PROFESSIONAL rule applied below changes it to Internal.
                if (gWResetEventModel != null && gWResetEventModel.ResetDb)
                {
                    if (File.Exists(GetFirebirdPathDbFile("GWDB")))
                    {
                        File.Delete(GetFirebirdPathDbFile("GWDB"));
                    }
                }
                else if (File.Exists(GetFirebirdPathDbFile("GWDB")))
                {
                    dbConfig.DatabaseType = DatabaseType.Internal;
                    dbConfig.DatabaseName = DatabaseName.GWDB;
                    bootstrapper.UpdateDatabaseConfig(dbConfig);
                }
                else if (File.Exists(GetMigrateGWJsonFile()) && JsonConvert.DeserializeObject<GWMigration>(File.ReadAllText(GetMigrateGWJsonFile())).MigrationType == GWMigrationType.AutomaticUpgradingToKBF)
                {
                    // With no GWDB file yet, the internal GWDB is still selected when
                    // migration.json asks for the automatic upgrade type, so a database can be
                    // created further down instead of staying unselected.
                    dbConfig.DatabaseType = DatabaseType.Internal;
                    dbConfig.DatabaseName = DatabaseName.GWDB;
                    bootstrapper.UpdateDatabaseConfig(dbConfig);
                }

            }

            // Runs after the file-based choice, so for the PROFESSIONAL feature set Internal
            // overrides whatever was picked above, including None after a reset.
            UpdateDatabaseConfiguration(bootstrapper, dbConfig, featureSet);

            // The manager is fetched only after the configuration updates above, and the check
            // uses the adjusted type.
            IDatabaseManager dbManager = bootstrapper.GetDatabaseManager();
            bool status = CheckDatabaseConnection(dbManager, dbConfig.DatabaseType);

            // A failed check skips both setup steps and returns false without throwing. For
            // example, type None makes CheckDatabaseConnection return false, so nothing is
            // created.
            if (status)
            {
                // True means a database exists, possibly after a rename, so it is migrated; false
                // means none was found, so a fresh one is created.
                if (UpdateDatabaseName(dbManager))
                {
                    ApplyMigrationScripts(dbManager);
                }
                else
                {
                    CreateNewDatabase(dbManager);
                }
            }

            return status;
        }

        /// <summary>
        /// Forces the Internal type for the PROFESSIONAL feature set by mutating the caller's
        /// dbConfig object and saving it through the bootstrapper; other feature sets are left
        /// untouched.
        /// </summary>
        private void UpdateDatabaseConfiguration(Bootstrapper bootstrapper, DatabaseSettings dbConfig, FeatureSet featureSet)
        {
            if (featureSet == FeatureSet.PROFESSIONAL && dbConfig.DatabaseType != DatabaseType.Internal)
            {
                dbConfig.DatabaseType = DatabaseType.Internal;
                bootstrapper.UpdateDatabaseConfig(dbConfig);
            }
        }


        /// <summary>
        /// Initializes the database.
        /// </summary>
        /// <param name="bootstrapper">The boorstrapper.</param>
        /// <param name="isFatal">True when the result is a fatal error.</param>
        /// <param name="dbCorrupted">To indicate there was a corrupted database.</param>
        /// <returns>True when the database is connected; otherwise, False.</returns>
        internal bool InitializeDatabase(Bootstrapper bootstrapper, out bool isFatal, out bool dbCorrupted)
        {
            // Cleared first so that a throw from any step leaves the cached status false, because
            // the assignment below is then skipped.
            this.CachedDatabaseConnectionStatus = false;
            dbCorrupted = false;

            try
            {
                // Output from the whole initialization sequence is shown in green.
                var previousColor = Console.ForegroundColor;

                Console.ForegroundColor = ConsoleColor.Green;
                this.CachedDatabaseConnectionStatus = InitializeDatabase(bootstrapper);
                Console.ForegroundColor = previousColor;
                isFatal = false;

                return this.CachedDatabaseConnectionStatus;
            }
            catch (DbCreationException dbCreationE)
            {
                // A database creation failure is reported but is neither fatal nor marked
                // corrupted; the method then returns the cached status, which is still false.
                var previousColor = Console.ForegroundColor;

                Console.WriteLine();

                Console.ForegroundColor = ConsoleColor.Red;
                console.Error(dbCreationE.Message);
                console.Error("Inner Exception:" + dbCreationE.InnerException?.Message);
                Console.ForegroundColor = previousColor;

                isFatal = false;
            }
            catch (SqlStatementException sqlStatementException)
            {
                // A failing SQL statement is fatal and also flags the database as corrupted; the
                // statement text and script file are printed so the failure can be located.
                var previousColor = Console.ForegroundColor;

                Console.WriteLine();
                Console.ForegroundColor = ConsoleColor.Red;
                console.Error("[FATAL] " + sqlStatementException.Message);

                Console.ForegroundColor = ConsoleColor.Blue;
                console.Error(sqlStatementException.SqlStatement);
                if (sqlStatementException.InnerException != null)
                {
                    Console.WriteLine();
                    Console.ForegroundColor = ConsoleColor.DarkGreen;
                    console.Error("Inner Type: " + sqlStatementException.InnerException.GetType().ToString());
                    console.Error("Inner Message: " + sqlStatementException.InnerException.Message);
                    console.Error("Inner Source: " + sqlStatementException.InnerException.Source);
                }
                Console.ForegroundColor = ConsoleColor.Yellow;
                console.Error("Script: " + sqlStatementException.SourceFile);
                Console.ForegroundColor = previousColor;

                isFatal = true;
                dbCorrupted = true;
            }
            catch (SqlTransactionException sqlTransactionException)
            {
                // A failed migration transaction is fatal but, unlike a statement failure, does
                // not set dbCorrupted.
                var previousColor = Console.ForegroundColor;

                Console.WriteLine();
                Console.ForegroundColor = ConsoleColor.Red;
                console.Error("[FATAL] " + sqlTransactionException.Message);
                if (sqlTransactionException.InnerException != null)
                {
                    Console.WriteLine();
                    Console.ForegroundColor = ConsoleColor.DarkGreen;
                    console.Error("Inner Type: " +
                                               sqlTransactionException.InnerException.GetType().ToString());
                    console.Error("Inner Message: " +
                                               sqlTransactionException.InnerException.Message);
                    console.Error("Inner Source: " +
                                               sqlTransactionException.InnerException.Source);
                }
                Console.ForegroundColor = ConsoleColor.Yellow;
                console.Error("Migration Script: " + sqlTransactionException.SourceFile);
                Console.ForegroundColor = previousColor;

                isFatal = true;
            }
            catch (Exception e)
            {
                // Any other error is fatal; the stack trace and the first inner exception are
                // printed.
                var previousColor = Console.ForegroundColor;

                Console.WriteLine();

                Console.ForegroundColor = ConsoleColor.Red;
                console.Error("[FATAL] Error occurred during connecting to database: " + e.Message);
                if (e.StackTrace != null)
                {
                    Console.ForegroundColor = ConsoleColor.Blue;
                    console.Error(e.StackTrace);
                }
                if (e.InnerException != null)
                {
                    Console.WriteLine();
                    Console.ForegroundColor = ConsoleColor.DarkGreen;
                    console.Error("Inner Type: " + e.InnerException.GetType().ToString());
                    console.Error("Inner Message: " + e.InnerException.Message);
                    console.Error("Inner Source: " + e.InnerException.Source);
                }
                Console.ForegroundColor = previousColor;

                isFatal = true;
            }

            // Reached only from the catch blocks, where the status is still the false value set at
            // the start.
            return this.CachedDatabaseConnectionStatus;
        }

        /// <summary>
        /// Re-checks readiness only if the earlier initialization succeeded. A false cached status
        /// is returned unchanged without touching the database, while a true one is replaced by the
        /// fresh result.
        /// </summary>
        public bool DoubleCheckDatabaseConnection(Bootstrapper bootstrapper, DatabaseSettings dbConfig)
        {
            console.WriteInfo("Double-check the database status...");
            
            if(this.CachedDatabaseConnectionStatus)
            {
                this.CachedDatabaseConnectionStatus = this.IsDatabaseReady(bootstrapper, dbConfig);
            }

            return CachedDatabaseConnectionStatus;
        }

        /// <summary>
        /// Ready means an Internal or External type, a non-null manager, a successful connection
        /// check and a non-null database version. Any exception is logged and counted as not ready.
        /// </summary>
        private bool IsDatabaseReady(Bootstrapper bootstrapper, DatabaseSettings dbConfig)
        {
            try
            {
                var dbType = dbConfig.DatabaseType;

                if (dbType == DatabaseType.Internal || dbType == DatabaseType.External)
                {
                    IDatabaseManager dbManager = bootstrapper.GetDatabaseManager();
                    if ((dbManager != null)
                        && (dbManager.CheckConnection().Status == Status.Successful)
                        && (dbManager.GetDatabaseVersion() != null))
                        return true;
                }
            }
            catch (Exception e)
            {
                console.WriteError($"IsDatabaseReady: {e}");
            }

            return false;
        }

        /// <summary>
        /// Checks the database connection
        /// </summary>
        /// <param name="dbManager">The db manager.</param>
        /// <param name="dbType">Type of the db.</param>
        /// <returns>True- if the database is connected; otherwise, False</returns>
        private bool CheckDatabaseConnection(IDatabaseManager dbManager, DatabaseType dbType)
        {
            // Defaults to false, so None, a missing manager and unknown types all report not
            // connected.
            bool status = false;

            Console.WriteLine();
            switch (dbType)
            {
                case DatabaseType.None:
                    console.Info("Warning. Database type has not been selected");
                    break;

                case DatabaseType.Internal:
                case DatabaseType.External:
                    if (DatabaseType.Internal == dbType)
                    {
                        console.Info("Database type: Internal");
                    }
                    else
                    {
                        console.Info("Database type: External");
                    }

                    // A null manager is reported in yellow and simply yields false.
                    if (dbManager == null)
                    {
                        Console.ForegroundColor = ConsoleColor.Yellow;
                        console.Info("Database Manager has not been initialized");
                    }
                    else
                    {
                        status = dbManager.CheckConnection().Status == Status.Successful;
                        string connectionStatus = (status ? "Connected" : "Not connected");
                        console.Info("Database connection status: " + connectionStatus);
                    }
                    break;

                default:
                    // Values other than None, Internal and External are logged as errors and yield
                    // false.
                    Console.ForegroundColor = ConsoleColor.Red;
                    console.Error("[ERROR] master process - Unknown database type: " + dbType.ToString());
                    break;
            }

            return status;
        }

        /// <summary>
        /// Returns whether the database exists. If it does not, the manager is asked to rename it,
        /// and existence is checked again whether or not the rename reported success, so the second
        /// CheckDatabase call decides the result.
        /// </summary>
        private bool UpdateDatabaseName(IDatabaseManager dbManager)
        {
            bool hasDatabase = dbManager.CheckDatabase();

            if (!hasDatabase)
            {
                string oldName = string.Empty;
                string newName = string.Empty;

                if (dbManager.TryUpdateDatabaseName(out oldName, out newName))
                {
                    console.Info("Database name updated: old name = '" + oldName + "', new name = '" + newName + "'");
                }

                hasDatabase = dbManager.CheckDatabase();
            }

            string status = (hasDatabase ? "Found" : "No database found");
            console.Info("Database existence: " + status);

            return hasDatabase;
        }

        /// <summary>
        /// Applies the migration scripts.
        /// </summary>
        /// <param name="dbManager">The db manager.</param>
        private void ApplyMigrationScripts(IDatabaseManager dbManager)
        {
            // The version is read before and after migrating so that both appear in the log;
            // IsNeedMigrations decides from the current version whether MigrateDatabase runs.
            var currentVersion = dbManager.GetDatabaseVersion();
            console.Info($"Current database version number: {currentVersion}");

            var migrationsRequired = dbManager.IsNeedMigrations(currentVersion);
            string message = migrationsRequired ? "Yes" : "No";
            console.Info("Requires database migration: " + message);

            if (migrationsRequired)
            {
                dbManager.MigrateDatabase(currentVersion);
                var migratedVersion = dbManager.GetDatabaseVersion();
                console.Info($"Updated database version number: {migratedVersion}");
            }
        }

        /// <summary>
        /// Called only when the connection works but no database exists; it logs the version the
        /// new database reports.
        /// </summary>
        private void CreateNewDatabase(IDatabaseManager dbManager)
        {
            console.Info("Creating the new database instance...");

            dbManager.CreateDatabase();

            var version = dbManager.GetDatabaseVersion();
            console.Info($"Database version number: {version}");
        }

        /// <summary>
        /// Builds &lt;working dir&gt;/database/Firebird/&lt;NAME&gt;.fdb with the name upper-cased;
        /// for example, "GWDB" gives GWDB.fdb.
        /// </summary>
        private string GetFirebirdPathDbFile(string dbFileName)
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "database", "Firebird", dbFileName.ToUpper() + ".fdb");
        }

        /// <summary>
        /// Paths here are relative to the process working directory, not to the executable's
        /// location.
        /// </summary>
        private string GetTerminateGWJsonFile()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "TerminateGW.json");
        }

        private string GetMigrateGWJsonFile()
        {
            return Path.Combine(Directory.GetCurrentDirectory(), "conf", "migration.json");
        }
        #endregion
    }
}
