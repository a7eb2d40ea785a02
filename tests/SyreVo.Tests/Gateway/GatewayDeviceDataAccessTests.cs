/*
 * Stores one device twice through DeviceDataAccess.InsertOrUpdate, changing its address and read
 * community in between. The checks then show that the second call updated the existing rows
 * instead of adding new ones. The static IoC is built from GwDb.Prepare's services before the data
 * access object is created, and the test deletes its rows by id at the end.
 */
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.DataAccess.Data.Device;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.Gateway
{
    /// <summary>
    /// The store of a DORDALIX agent device (SyreVo.Service.Gateway BackDoorEntryForAgentDevices -> OBROVIK.DataAccess.Data InsertOrUpdate) on gwdb.
    /// </summary>
    [Collection("Database")]
    public class GatewayDeviceDataAccessTests
    {
        [Fact]
        public void InsertOrUpdateStoresTheDeviceOnceAndUpdatesItsConnectionParameters()
        {
            var services = new ServiceCollection();
            string connectionString = GwDb.Prepare(services);
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));

            var dataAccess = new DeviceDataAccess();
            var device = new DeviceModel
            {
                DeviceId = "gw-backdoor-test",
                IpAddress = "127.0.0.11",
                SerialNumber = "SN-1",
                ConnParams = new DeviceConnectionParams { TcpPort = 9100, SnmpTimeout = 5, SnmpRetries = 1, IsUseSnmpv1v2 = true, ReadCommunity = "public" }
            };
            dataAccess.InsertOrUpdate(device);
            // Same DeviceId with a new address and community, so the second call must take the
            // update path.
            device.IpAddress = "127.0.0.12";
            device.ConnParams.ReadCommunity = "private";
            dataAccess.InsertOrUpdate(device);

            // Connection parameters are read back from the all-devices map keyed by device id.
            var connection = dataAccess.GetAllDevicesConnectionParams()["gw-backdoor-test"];
            Assert.Equal("private", connection.ReadCommunity);
            Assert.Equal("127.0.0.12", dataAccess.GetDeviceAdaptorParams("gw-backdoor-test").IpAddress);
            using (var db = new FbConnection(connectionString))
            {
                db.Open();
                var count = new FbCommand("SELECT COUNT(*) FROM \"DeviceBaseInfo\" WHERE \"device_id\"='gw-backdoor-test'", db).ExecuteScalar();
                // COUNT(*) returns a 64-bit value, so it is converted before comparing with 1; a
                // single row shows no duplicate was inserted.
                Assert.Equal(1, System.Convert.ToInt32(count));
                new FbCommand("DELETE FROM \"DeviceConnectionParams\" WHERE \"device_id\"='gw-backdoor-test'", db).ExecuteNonQuery();
                new FbCommand("DELETE FROM \"Device\" WHERE \"device_id\"='gw-backdoor-test'", db).ExecuteNonQuery();
                new FbCommand("DELETE FROM \"DeviceBaseInfo\" WHERE \"device_id\"='gw-backdoor-test'", db).ExecuteNonQuery();
            }
        }
    }
}
