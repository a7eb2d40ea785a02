using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using KDM.Service.Device.Filters;
using KDM.Worker.DeviceSettings.Services.PropertiesInfo;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.DomainModel.ImportFiles.CSV;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.FileStorage;
using OBROVIK.Worker.Base.Models;
using SyreVo.DataAccess.Data.DeviceRegistration;
using SyreVo.Service.Device.Services;
using SyreVo.Tests.MasterModules;
using SyreVo.Utility.DomainModel.Device;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Worker.Device.Service;
using Xunit;
using ObrovikDeviceDataAccess = OBROVIK.DataAccess.Data.Device.DeviceDataAccess;
using SyreVoDeviceDataAccess = SyreVo.DataAccess.Data.Device.DeviceDataAccess;

namespace SyreVo.Tests.Device
{
    /// <summary>
    /// SyreVo.Worker.Device device worker and SyreVo.Service.Device device service over gwdb with printer stand-in 1 (127.0.0.11, community "public";
    /// stubs/printers/start.sh) stored as an unregistered device.
    /// </summary>
    [Collection("Database")]
    public class DeviceWorkerServiceTests
    {
        /// <summary>
        /// Every test row id starts with devtest-, which the constructor's cleanup matches with
        /// STARTING WITH.
        /// </summary>
        private const string Id = "devtest-1";
        private const string Serial = "LXK4514A0B7";
        private readonly string connectionString;

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test and
        /// resets the rows.
        /// </summary>
        public DeviceWorkerServiceTests()
        {
            var services = new ServiceCollection();
            connectionString = GwDb.Prepare(services);
            services.AddSingleton<OBROVIK.DataAccess.Data.Abstract.IDeviceDataAccess, ObrovikDeviceDataAccess>();
            services.AddSingleton<SyreVo.DataAccess.Data.Abstract.IDeviceDataAccess, SyreVoDeviceDataAccess>();
            // The CSV preview stores the upload and returns a FileId that SetPasswordsFromCsv
            // reads later, so a file storage must be registered.
            services.AddSingleton<IFileStorage, FileStorage>();
            OBROVIK.Utility.Ioc.IoC.CreateIoC(OBROVIK.Utility.Ioc.InversionOfControl.Instance(services.BuildServiceProvider()));
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                // This clears leftovers from earlier tests or runs and only touches ids starting
                // with devtest-.
                foreach (string table in new[] { "DeviceConnectionParams", "Device", "DeviceBaseInfo" })
                    new FbCommand($"DELETE FROM \"{table}\" WHERE \"device_id\" STARTING WITH 'devtest-'", connection).ExecuteNonQuery();
                // The constants are spliced into the SQL text, so they must not contain quotes.
                new FbCommand($"INSERT INTO \"DeviceBaseInfo\"(\"device_id\",\"model_name\",\"ip_address\",\"host_name\",\"serial_number\") VALUES('{Id}','Lexmark MS621','127.0.0.11','printer1','{Serial}')", connection).ExecuteNonQuery();
                // The Device row starts with status 1; a refresh later overwrites the status that
                // GetDeviceStatuses reads.
                new FbCommand($"INSERT INTO \"Device\"(\"device_id\",\"brand_name\",\"status\") VALUES('{Id}','JALROVIK',1)", connection).ExecuteNonQuery();
                // The community starts as the correct "public" with timeout 1 and 0 retries, so a
                // failing refresh ends quickly; password Admin is checked to survive a
                // communication update.
                new FbCommand($"INSERT INTO \"DeviceConnectionParams\"(\"device_id\",\"use_snmpv1_v2\",\"read_community\",\"snmp_timeout\",\"snmp_retries\",\"password\") VALUES('{Id}',1,'public',1,0,'Admin')", connection).ExecuteNonQuery();
            }
        }

        private static DeviceWorkerService Worker()
        {
            // The nulls are dependencies these calls are expected not to touch; a path that used
            // one would throw NullReferenceException.
            return new DeviceWorkerService(null, new ObrovikDeviceDataAccess(), new DeviceRegistrationDataAccess(), null, new SyreVoDeviceDataAccess());
        }

        private static DeviceService Service()
        {
            return new DeviceService(NullLogger<DeviceService>.Instance, new DeviceFilterService(), new DeviceSettingsDeviceInfoService());
        }

        /// <summary>
        /// Builds an update for devtest-1 that varies only the read community, with timeout 1 and
        /// TCP port 9100 fixed.
        /// </summary>
        private static UpdateCommunnicationSettingsModel Community(string community)
        {
            return new UpdateCommunnicationSettingsModel
            {
                DeviceIds = new[] { Id },
                Settings = new CommunicationSettings { SnmpType = SnmpType.SnmpV1V2, ReadCommunity = community, SnmpTimeout = 1, TcpPort = 9100 }
            };
        }

        /// <summary>
        /// The id is passed as a parameter, but the column name is spliced into the query.
        /// </summary>
        private object Column(string column)
        {
            return GwDb.Scalar(connectionString, $"SELECT \"{column}\" FROM \"DeviceConnectionParams\" WHERE \"device_id\"=@id", ("id", Id));
        }

        [Fact]
        public async Task SettingsAreSavedAndRefreshReachesThePrinterOnlyWithItsCommunity()
        {
            var worker = Worker();

            // Saving a wrong community still completes successfully, because it is only stored and
            // not tried.
            Assert.Equal(OperationExecutionStatus.CompletedSuccessfully, (await worker.UpdateCommunicationSettingsAsync(Community("wrong"), null)).Status);
            Assert.Equal("wrong", Column("read_community"));
            // The update carries no password, and the stored one must stay untouched.
            Assert.Equal("Admin", Column("password"));

            var failed = await worker.RefreshDeviceListDataAsync(Id, null);
            Assert.Equal(OperationExecutionStatus.CompletedWithError, failed.Status);
            Assert.Equal(OperationStatusInfo.DeviceUnreachable, failed.StatusInfo);
            Assert.Equal(DeviceStatus.Offline, new ObrovikDeviceDataAccess().GetDeviceStatuses(new[] { Id })[Id]);

            // Restoring "public" makes the same refresh succeed with status READY, which shows the
            // saved community is the one used.
            await worker.UpdateCommunicationSettingsAsync(Community("public"), null);
            var refreshed = await worker.RefreshDeviceListDataAsync(Id, null);
            Assert.Equal(OperationExecutionStatus.CompletedSuccessfully, refreshed.Status);
            Assert.Equal(DeviceStatus.READY, new ObrovikDeviceDataAccess().GetDeviceStatuses(new[] { Id })[Id]);
        }

        [Fact]
        public async Task PasswordsCsvIsPreviewedAndImportedForTheKnownSerial()
        {
            var service = Service();
            // Two lines are sent: the known serial with a password, and an unknown serial with no
            // password.
            var bytes = Encoding.UTF8.GetBytes(Serial + ",secret1\nNO-SUCH-SERIAL\n");

            var preview = await service.ParseDevicePasswordsCsv(new FormFile(new MemoryStream(bytes), 0, bytes.Length, "file", "passwords.csv"));
            // The first example holds column 0's values from both lines, and column 1 is guessed
            // to be the password.
            Assert.Equal(new[] { Serial, "NO-SUCH-SERIAL" }, preview.Examples.First());
            Assert.Equal(DeviceAdminAuthCsvColumnType.Password, preview.Map[1]);

            // Mapping only column 0 leaves no password column, so the import returns null.
            Assert.Null(await service.SetPasswordsFromCsv(new ImportRequest<int> { FileId = preview.FileId, Mapping = new() { 0 } }));
            // With both columns mapped, the known serial's device is updated and its stored
            // password becomes secret1.
            var imported = await service.SetPasswordsFromCsv(new ImportRequest<int> { FileId = preview.FileId, Mapping = new() { 0, 1 } });
            Assert.True(imported.IsAtLeastOneDeviceUpdated);
            Assert.Equal("secret1", Column("password"));
            // A second import of the same FileId is expected to return null, since it updates
            // nothing.
            Assert.Null(await service.SetPasswordsFromCsv(new ImportRequest<int> { FileId = preview.FileId, Mapping = new() { 0, 1 } }));
        }

        [Fact]
        public async Task DeviceSettingsAreSupportedForAReachableStoredPrinterOnly()
        {
            Assert.True(await Service().IsSupportedDeviceSettingAsync(Id));
            Assert.False(await Service().IsSupportedDeviceSettingAsync("devtest-unknown"));
        }

        [Fact]
        public async Task RefreshOfAnUnreachableUnregisteredPrinterKeepsItUnregistered()
        {
            // GwDb.Scalar is used here only to run an UPDATE, setting the device to Unregistered
            // over IPP before the refresh.
            GwDb.Scalar(connectionString, "UPDATE \"Device\" SET \"registration_type\"=@type, \"connection_type\"=@connection WHERE \"device_id\"=@id",
                ("type", (int)RegistrationType.Unregistered), ("connection", (int)ConnectionType.IPP), ("id", Id));
            var worker = Worker();
            await worker.UpdateCommunicationSettingsAsync(Community("wrong"), null);

            // The wrong community makes the refresh fail as unreachable, and the next check
            // requires registration_type to stay Unregistered.
            Assert.Equal(OperationStatusInfo.DeviceUnreachable, (await worker.RefreshDeviceListDataAsync(Id, null)).StatusInfo);
            Assert.Equal((int)RegistrationType.Unregistered, (int)GwDb.Scalar(connectionString, "SELECT \"registration_type\" FROM \"Device\" WHERE \"device_id\"=@id", ("id", Id)));
        }
    }
}
