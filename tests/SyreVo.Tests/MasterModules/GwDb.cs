using System;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using OBROVIK.DataAccess.DbManager.Abstract;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using SyreVo.DataAccess.DbManager;

namespace SyreVo.Tests.MasterModules
{
    /// <summary>
    /// gwdb on the local Firebird server with the current schema (recreated when it predates the users' columns or the Quartz tables).
    /// </summary>
    internal static class GwDb
    {
        public static string Prepare(IServiceCollection services)
        {
            var settings = new DatabaseSettings { DatabaseType = DatabaseType.Firebird, Server = "127.0.0.1" };
            IDatabaseManager manager = new GwDatabaseManagerFactory().CreateManager(settings);
            string connectionString = manager.GetConnectionString();
            // The product of the two counts is 0 if either the column or the table is missing,
            // e.g. 1 * 0 = 0 without the Quartz tables; the query only runs when the database
            // exists.
            if (manager.CheckDatabase() && Convert.ToInt32(Scalar(connectionString, "SELECT (SELECT COUNT(*) FROM RDB$RELATION_FIELDS WHERE RDB$RELATION_NAME='User' AND RDB$FIELD_NAME='user_id') * (SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME='QRTZ_TRIGGERS') FROM RDB$DATABASE")) == 0)
            {
                // Pools are cleared so no pooled connection stays attached when the database is
                // dropped.
                FbConnection.ClearAllPools();
                FbConnection.DropDatabase(connectionString);
            }
            // After a drop this check fails again, so a dropped database is recreated here.
            if (!manager.CheckDatabase())
            {
                manager.CreateDatabase();
            }
            services.AddSingleton(Options.Create(new AppSettings { DatabaseSettings = settings, ConnectionString = connectionString }));
            services.AddLogging();
            return connectionString;
        }

        public static object Scalar(string connectionString, string sql, params (string Name, object Value)[] parameters)
        {
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                var command = new FbCommand(sql, connection);
                foreach (var p in parameters)
                {
                    command.Parameters.AddWithValue(p.Name, p.Value);
                }
                return command.ExecuteScalar();
            }
        }
    }
}
