/*
 * Checks that TmmsIntegrationDataAccess.GetPostResult returns a row for every requested device
 * even when the id list is longer than one Firebird IN list takes. It seeds DeviceBaseInfo rows in
 * one committed transaction before reading them back through the data access.
 */
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Ioc;
using SyreVo.DataAccess.Data.TmmsIntegration;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.Data
{
    /// <summary>
    /// Runs SyreVo.DataAccess.Data's data access against gwdb on the local Firebird server (scripts/firebird.sh).
    /// </summary>
    [Collection("Database")]
    public class TmmsIntegrationDataAccessTests
    {
        [Fact]
        public void GetPostResultOverFirebirdsInListLimitReturnsEveryDevice()
        {
            var services = new ServiceCollection();
            string connectionString = GwDb.Prepare(services);
            // TmmsIntegrationDataAccess is built with no arguments below, so what it needs comes
            // from this static IoC, which must be set first.
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));

            // There are 1600 ids, more than the 1,500 values Firebird accepts in one IN list, so
            // the lookup has to split the list to return them all.
            var ids = Enumerable.Range(0, 1600).Select(i => "unlimited-test-" + i).ToArray();
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    // This removes rows left by an earlier run so the inserts don't collide and
                    // the counts stay exact.
                    new FbCommand("DELETE FROM \"DeviceBaseInfo\" WHERE \"device_id\" STARTING WITH 'unlimited-test-'", connection, transaction).ExecuteNonQuery();
                    var insert = new FbCommand("INSERT INTO \"DeviceBaseInfo\"(\"device_id\",\"post_counter_result\") VALUES(@id,@result)", connection, transaction);
                    var id = insert.Parameters.Add("id", FbDbType.VarChar);
                    var result = insert.Parameters.Add("result", FbDbType.SmallInt);
                    foreach (var deviceId in ids)
                    {
                        id.Value = deviceId;
                        // The ids ending in 7 are 7, 17, …, 1597, which is 160 of the 1600; they
                        // are stored as 0 and expected back as PostCountersResult false.
                        result.Value = deviceId.EndsWith("7") ? 0 : 1;
                        insert.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }

            var postResults = new TmmsIntegrationDataAccess().GetPostResult(ids).ToList();

            Assert.Equal(ids.OrderBy(x => x), postResults.Select(r => r.DeviceId).OrderBy(x => x));
            Assert.Equal(160, postResults.Count(r => r.PostCountersResult == false));
            // No alert result is inserted, so every row must give null rather than false.
            Assert.All(postResults, r => Assert.Null(r.PostAlertsResult));
        }
    }
}
