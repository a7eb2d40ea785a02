namespace OBROVIK.DataAccess.DbManager.Abstract
{
    using OBROVIK.Utility.DomainModel.Connection;

    /// <summary>
    /// Describes behavior for database API manager.
    /// </summary>
    public interface IDatabaseManager
    {
        /// <summary>
        /// Indicates whether database is exist or not.
        /// </summary>
        bool IsDatabaseExist { get; }

        /// <summary>
        /// Gets connection string.
        /// </summary>
        /// <returns>Connection string.</returns>
        string GetConnectionString();

        /// <summary>
        /// Check connection to database.
        /// </summary>
        /// <returns><see cref="ConnectionTestResult"/></returns>
        ConnectionTestResult CheckConnection();

        /// <summary>
        /// Indicates whether database requires migrations.
        /// </summary>
        /// <param name="version">Current database version.</param>
        /// <returns>True if database requires migrations, else - false.</returns>
        bool IsNeedMigrations(DbVersion version);

        /// <summary>
        /// Checks specific database attributes exist.
        /// </summary>
        /// <returns>True if database exists. Otherwise false.</returns>
        bool CheckDatabase();

        /// <summary>
        /// Creates the database instance.
        /// </summary>
        void CreateDatabase();

        /// <summary>
        /// Tries to update the database name if any problems occurs.
        /// </summary>
        /// <param name="oldDbName">Retrieved old database name.</param>
        /// <param name="newDbName">New default database name.</param>
        /// <returns>True if updated successfully.</returns>
        bool TryUpdateDatabaseName(out string oldDbName, out string newDbName);

        void ShutdownFirebirdDb();

        /// <summary>
        /// Checks database for compatibility and correct data. If this checking failed, tries to perform repair operation.
        /// </summary>
        /// <param name="version">Current database version.</param>
        void MigrateDatabase(DbVersion version);

        /// <summary>
        /// Logs connection string using logger.
        /// </summary>
        void LogConnectionString();

        /// <summary>
        /// Retrieves database version from version table.
        /// </summary>
        /// <returns>Retrieved database version.</returns>
        DbVersion GetDatabaseVersion();

        void OnStartupDbValuesUpdate();

        /// <summary>
        /// Drops database instance with backup.
        /// The old DB is being renamed to special name.
        /// </summary>
        /// <returns>Indicates whether DB was dropped.</returns>
        bool DropDatabaseWithBackup();
    }
}
