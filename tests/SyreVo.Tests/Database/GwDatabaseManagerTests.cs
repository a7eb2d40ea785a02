/*
 * Runs every step through IDatabaseManager: connection check, existence check, creation, version
 * read and the startup value update.
 */
using FirebirdSql.Data.FirebirdClient;
using OBROVIK.DataAccess.DbManager;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Utility.DomainModel.Connection;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using SyreVo.DataAccess.DbManager;
using Xunit;

namespace SyreVo.Tests.Database
{
    /// <summary>
    /// Runs the gateway database manager against the local Firebird server (scripts/firebird.sh).
    /// Recreates gwdb there: the first start creates it, the second finds it and has nothing to migrate.
    /// </summary>
    [Collection("Database")]
    public class GwDatabaseManagerTests
    {
        /// <summary>
        /// Only the type and server are set; everything else is left at the DatabaseSettings
        /// defaults.
        /// </summary>
        private static readonly DatabaseSettings settings = new DatabaseSettings { DatabaseType = DatabaseType.Firebird, Server = "127.0.0.1" };

        [Fact]
        public void FirstStartCreatesGwdbAndSecondFindsItWithoutMigration()
        {
            IDatabaseManager first = new GwDatabaseManagerFactory().CreateManager(settings);
            Assert.Equal(Status.Successful, first.CheckConnection().Status);
            // An existing gwdb from an earlier run is dropped so CreateDatabase starts from
            // nothing.
            if (first.CheckDatabase())
            {
                // Pooled connections keep the database attached, and Firebird won't drop a
                // database still in use, so the pools are cleared first.
                FbConnection.ClearAllPools();
                FbConnection.DropDatabase(first.GetConnectionString());
            }

            Assert.False(first.CheckDatabase());
            first.CreateDatabase();

            // A freshly built manager is used so that only what now exists on the server decides
            // the check.
            IDatabaseManager second = new GwDatabaseManagerFactory().CreateManager(settings);
            Assert.True(second.CheckDatabase());
            DbVersion version = second.GetDatabaseVersion();
            // Both parts are expected at 10 right after creation, which is why no migration is
            // expected next.
            Assert.Equal("OBROVIK-10;GW-10", version.ToString());
            Assert.False(second.IsNeedMigrations(version));
            second.OnStartupDbValuesUpdate();
        }
    }
}
