using System;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;

namespace OBROVIK.DataAccess.DbManager
{
    /// <summary>
    /// <see cref="DatabaseManagerFactory"/> is class that provides methods to create
    /// <see cref="IDatabaseManager"/> implementation.
    /// </summary>
    public class DatabaseManagerFactory : IDatabaseManagerFactory
    {
        /// <summary>
        /// Creates database manager.
        /// </summary>
        /// <param name="dbSettings">Database settings.</param>
        /// <returns>Database manager.</returns>
        public virtual IDatabaseManager CreateManager(DatabaseSettings dbSettings)
        {
            switch (dbSettings.DatabaseType)
            {
                case DatabaseType.Undefined:
                    throw new InvalidOperationException("The database manager could not be created for the undefined database type.");
                case DatabaseType.Firebird:
                    return new FirebirdDatabaseManager(dbSettings);
                case DatabaseType.MsSql:
                    // we need Firebird Manager to be able to migrate to MsSql
                    if (dbSettings.DatabaseName == DatabaseName.Firebird)
                    {
                        return new FirebirdDatabaseManager(dbSettings);
                    }

                    return new MsSqlDatabaseManager(dbSettings);
                default:
                    throw new InvalidOperationException(
                        $"The database manager could not be created for the unsupported database type: {dbSettings.DatabaseType}");
            }
        }
    }
}
