/*
 * Exercises the task and device data access classes that discovery reads, on rows the tests insert
 * with raw SQL. Connect prepares the gwdb services and installs them as the static IoC before any
 * data access object is made. Execute runs one statement on its own connection, and AddTask uses
 * it to create a task with one operation. Test rows carry a discovery-test name or id prefix so
 * they can be deleted by pattern.
 */
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.DataAccess.Data.Device;
using OBROVIK.DataAccess.Data.Tasks;
using OBROVIK.Utility.DomainModel.Service;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;
using OBROVIK.Utility.Ioc;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.Discovery
{
    /// <summary>What discovery reads from gwdb: its running tasks, deleted and unregistered devices.</summary>
    [Collection("Database")]
    public class DiscoveryDataAccessTests
    {
        /// <summary>
        /// GwDb.Prepare has to add its registrations before BuildServiceProvider, or the provider
        /// handed to the IoC would not contain them.
        /// </summary>
        private static string Connect()
        {
            var services = new ServiceCollection();
            string connectionString = GwDb.Prepare(services);
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            return connectionString;
        }

        /// <summary>
        /// Opens and closes a connection per statement; ExecuteScalar returns the first column of
        /// the first row, which is how AddTask gets the id from INSERT ... RETURNING.
        /// </summary>
        private static object Execute(string connectionString, string sql)
        {
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                return new FbCommand(sql, connection).ExecuteScalar();
            }
        }

        private static int AddTask(string connectionString, TaskType taskType, OperationType operationType)
        {
            // The doubled braces in the interpolated string produce the literal JSON text {} for
            // the task definition.
            int taskId = (int)Execute(connectionString, "INSERT INTO \"Tasks\" (\"task_name\",\"task_type\",\"create_time\",\"taskJsonDefinition\") " +
                $"VALUES ('discovery-test',{(int)taskType},CURRENT_TIMESTAMP,'{{}}') RETURNING \"task_id\"");
            // One operation per task, always targeting stub printer 1; only its type varies
            // between the tasks.
            Execute(connectionString, $"INSERT INTO \"Operations\" (\"task_id\",\"target\",\"operation_type\") VALUES ({taskId},'127.0.0.11',{(int)operationType})");
            return taskId;
        }

        [Fact]
        public void ActiveDiscoveryTasksAreTheUnfinishedTasksOfTheDiscoveryOperation()
        {
            string connectionString = Connect();
            int deviceDiscovery = AddTask(connectionString, TaskType.Adhoc, OperationType.Discovery);
            int hostDiscovery = AddTask(connectionString, TaskType.DiscoverHosts, OperationType.DiscoverHosts);
            int finished = AddTask(connectionString, TaskType.Adhoc, OperationType.Discovery);
            // The third task is a discovery task too, but marked Finished; the other two keep the
            // status the insert leaves them with.
            Execute(connectionString, $"UPDATE \"Tasks\" SET \"status_id\"={(int)Status.Finished} WHERE \"task_id\"={finished}");

            var active = new TaskDataAccess().GetActiveDiscoveryTaskIds().ToList();
            // Test rows are removed before the assertions so a failing assertion leaves none
            // behind; operations go first, selected through their tasks' name.
            Execute(connectionString, "DELETE FROM \"Operations\" WHERE \"task_id\" IN (SELECT \"task_id\" FROM \"Tasks\" WHERE \"task_name\"='discovery-test')");
            Execute(connectionString, "DELETE FROM \"Tasks\" WHERE \"task_name\"='discovery-test'");

            Assert.Contains(deviceDiscovery, active);
            Assert.DoesNotContain(hostDiscovery, active);
            Assert.DoesNotContain(finished, active);
        }

        [Fact]
        public void DeletedDevicesAreKeptApartAndUnregisteredDevicesAreRemoved()
        {
            string connectionString = Connect();
            Execute(connectionString, "DELETE FROM \"Device\" WHERE \"device_id\" STARTING WITH 'discovery-test-'");
            Execute(connectionString, "DELETE FROM \"DeviceBaseInfo\" WHERE \"device_id\" STARTING WITH 'discovery-test-'");
            Execute(connectionString, "DELETE FROM \"DeviceConnectionParams\" WHERE \"device_id\" STARTING WITH 'discovery-test-'");
            // Three devices: one with only a Device row, one flagged as registered with base info
            // and connection parameters, and one with base info but no registration flag.
            Execute(connectionString, "INSERT INTO \"Device\" (\"device_id\") VALUES ('discovery-test-deleted')");
            Execute(connectionString, "INSERT INTO \"Device\" (\"device_id\",\"registered_to_dordalix\") VALUES ('discovery-test-registered',1)");
            Execute(connectionString, "INSERT INTO \"DeviceBaseInfo\" (\"device_id\",\"ip_address\") VALUES ('discovery-test-registered','127.0.0.11')");
            Execute(connectionString, "INSERT INTO \"DeviceConnectionParams\" (\"device_id\") VALUES ('discovery-test-registered')");
            Execute(connectionString, "INSERT INTO \"Device\" (\"device_id\") VALUES ('discovery-test-unregistered')");
            Execute(connectionString, "INSERT INTO \"DeviceBaseInfo\" (\"device_id\",\"ip_address\") VALUES ('discovery-test-unregistered','127.0.0.12')");
            var dataAccess = new DeviceDataAccess();

            // The deleted list is read before DeleteUnregisteredDevices runs, while the
            // unregistered device still has its base info row.
            var deleted = dataAccess.GetDeletedDeviceIds();
            dataAccess.DeleteUnregisteredDevices();

            Assert.Contains("discovery-test-deleted", deleted);
            Assert.DoesNotContain("discovery-test-registered", deleted);
            Assert.DoesNotContain("discovery-test-unregistered", deleted);
            // COUNT(*) comes back from Firebird as a 64-bit integer, hence the comparison with a
            // long.
            Assert.Equal(0L, (long)Execute(connectionString, "SELECT COUNT(*) FROM \"DeviceBaseInfo\" WHERE \"device_id\"='discovery-test-unregistered'"));
            // The registered device must survive the removal and still be found by its IP address.
            Assert.Equal("127.0.0.11", dataAccess.GetDeviceAdaptorParamsByDeviceIp("127.0.0.11")?.IpAddress);
            Execute(connectionString, "DELETE FROM \"Device\" WHERE \"device_id\" STARTING WITH 'discovery-test-'");
            Execute(connectionString, "DELETE FROM \"DeviceBaseInfo\" WHERE \"device_id\" STARTING WITH 'discovery-test-'");
            Execute(connectionString, "DELETE FROM \"DeviceConnectionParams\" WHERE \"device_id\" STARTING WITH 'discovery-test-'");
        }
    }
}
