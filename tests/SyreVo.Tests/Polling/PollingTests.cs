using System.IO;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using KDM.AccessDevice.DeviceController;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Polling;
using OBROVIK.Service.Polling.Controllers;
using OBROVIK.Service.Polling.Services;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.Ioc;
using OBROVIK.Worker.Base.Abstract;
using OBROVIK.Worker.Base.Models;
using OBROVIK.Worker.Manager;
using SyreVo.AccessDevice.Competitor;
using SyreVo.DataAccess.Data.DeviceRegistration;
using SyreVo.Tests.MasterModules;
using SyreVo.Worker.Device.Service;
using SyreVo.Worker.Main;
using Xunit;
using ObrovikDeviceDataAccess = OBROVIK.DataAccess.Data.Device.DeviceDataAccess;
using SyreVoDeviceDataAccess = SyreVo.DataAccess.Data.Device.DeviceDataAccess;

namespace SyreVo.Tests.Polling
{
    /// <summary>Polling worker and refresh extension over gwdb with printer stand-in 1 (127.0.0.11) stored as a device of another brand.</summary>
    [Collection("Database")]
    public class PollingTests
    {
        private const string Id = "polltest-1";
        private const string Values = "/tmp/syrevo-printers/printer1.values";
        /// <summary>
        /// Prefix of the counter line in the values file; the value after it is swapped by string
        /// replacement, so if the file does not hold this prefix followed by 48211, nothing changes
        /// and both asserts fail.
        /// </summary>
        private const string Total = ".1.3.6.1.4.1.0.9.5.1.0 counter ";

        [Fact]
        public async Task PollCountersAndRefreshStoreThePrintersNewCounter()
        {
            var services = new ServiceCollection();
            string connectionString = GwDb.Prepare(services);
            // The polling pieces are added to what GwDb.Prepare registered, before the provider is
            // built and installed as the global IoC.
            services.AddSingleton<IDeviceDataAccess, ObrovikDeviceDataAccess>();
            services.AddSingleton<IPollingDataAccess, PollingDataAccess>();
            services.AddSingleton<KDM.Worker.Device.Services.IDeviceWorkerService, KDM.Worker.Device.Services.DeviceWorkerService>();
            services.AddSingleton<IDeviceControllerFactory, DeviceControllerFactory>();
            services.AddSingleton<IOperationExtensionFactory, OperationExtensionFactory>();
            services.AddSingleton<PollingService>();
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            // Clears this device id from all four tables; it runs before the inserts, so rows left
            // by an interrupted run cannot clash, and again in finally.
            void Delete(FbConnection connection)
            {
                foreach (string table in new[] { "DeviceConnectionParams", "Device", "DeviceBaseInfo", "DeviceCounter" })
                    new FbCommand($"DELETE FROM \"{table}\" WHERE \"device_id\"='{Id}'", connection).ExecuteNonQuery();
            }
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                Delete(connection);
                new FbCommand($"INSERT INTO \"DeviceBaseInfo\"(\"device_id\",\"model_name\",\"ip_address\",\"serial_number\") VALUES('{Id}','Lexmark MS621','127.0.0.11','LXK4514A0B7')", connection).ExecuteNonQuery();
                new FbCommand($"INSERT INTO \"Device\"(\"device_id\",\"brand_name\",\"status\") VALUES('{Id}','LEXMARK',1)", connection).ExecuteNonQuery();
                // SNMP read settings with community 'public', the same community the agent at this
                // address answers in the SNMP test.
                new FbCommand($"INSERT INTO \"DeviceConnectionParams\"(\"device_id\",\"use_snmpv1_v2\",\"read_community\",\"snmp_timeout\",\"snmp_retries\") VALUES('{Id}',1,'public',1,0)", connection).ExecuteNonQuery();
            }
            // Newest counter row by highest id; the value comes back boxed, so Assert.Equal with
            // 50001L passes only if the column is read as a long.
            object LatestTotal() => GwDb.Scalar(connectionString, "SELECT FIRST 1 \"total_total\" FROM \"DeviceCounter\" WHERE \"device_id\"=@id ORDER BY \"id\" DESC", ("id", Id));
            // The original text is kept so that finally can restore the file for other tests that
            // query the same agent.
            string original = File.ReadAllText(Values);
            try
            {
                File.WriteAllText(Values, original.Replace(Total + "48211", Total + "50001"));
                // Awaited, so the counter row already exists when LatestTotal runs.
                await new PollingController(ServiceRequestWorkerManager.Instance, new PollingService(), NullLogger<PollingController>.Instance)
                    .ExecuteOperation(new OperationDetails { OperationType = OperationType.PollCounters, Target = Id });
                Assert.Equal(50001L, LatestTotal());

                File.WriteAllText(Values, original.Replace(Total + "48211", Total + "50002"));
                // Two of the constructor arguments are passed as null.
                var worker = new DeviceWorkerService(null, new ObrovikDeviceDataAccess(), new DeviceRegistrationDataAccess(), null, new SyreVoDeviceDataAccess());
                // Runs the refresh through the same manager instance the controller used; the
                // progress callback does nothing.
                await ServiceRequestWorkerManager.Instance.Execute(new OperationDetails { OperationType = OperationType.RefreshDeviceListData, Target = Id },
                    (details, progress) => worker.RefreshDeviceListDataAsync(details.Target, null), progress => Task.CompletedTask);
                // 50002 differs from the poll's 50001, so the latest row must have been stored by
                // the refresh.
                Assert.Equal(50002L, LatestTotal());
            }
            finally
            {
                File.WriteAllText(Values, original);
                using var connection = new FbConnection(connectionString);
                connection.Open();
                Delete(connection);
            }
        }
    }
}
