/*
 * Runs each reserved task job directly, outside a scheduler, against printer stub 1 stored in gwdb
 * as device rtjob-1, with files and progress reports going through the stub server.
 * InitializeAsync prepares the services, clears leftovers, starts the stub and inserts the device,
 * and DisposeAsync undoes this. Run registers the task at the stub, executes the job with the task
 * serialized in its job data, and reads back the per-device status the job reported. Package
 * serves a file for a job to download, and Printer reads what the printer stub received.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.Scheduler.Environment;
using OBROVIK.Utility.Scheduler.Environment.Abstract;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
using SyreVo.DataAccess.Data.Abstract;
using SyreVo.Service.Gateway.DORDALIXSync.Jobs.ReservedJobs;
using SyreVo.Tests.MasterModules;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using Xunit;

namespace SyreVo.Tests.Gateway
{
    /// <summary>
    /// SyreVo.Service.Gateway's reserved task jobs, run as the scheduler fires them, on gwdb with printer stand-in 1 (127.0.0.11) stored as
    /// device "rtjob-1"; files come from the DORDALIX stand-in, which also receives each device's progress.
    /// </summary>
    [Collection("Database")]
    public class ReservedTaskJobsTests : IAsyncLifetime
    {
        private const string Agent = "rtjob-agent";
        private const string DeviceId = "rtjob-1";
        private readonly HttpClient http = new HttpClient();
        /// <summary>
        /// A temporary folder per test instance for files the stub serves; deleted with its
        /// contents in DisposeAsync.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory("rtjob").FullName;
        private string db;
        private string url;
        /// <summary>
        /// Null until StartAsync returns, hence the null-conditional call in DisposeAsync.
        /// </summary>
        private DordalixStandIn stub;

        public async Task InitializeAsync()
        {
            // The scheduler is registered through more, before the assembly scan, so the scan adds
            // no other IClusteredScheduler; the two types name the assemblies scanned for
            // [ImplementationOf] classes.
            db = DordalixStandIn.PrepareServices(services => services.AddSingleton<IClusteredScheduler, ClusteredScheduler>(),
                typeof(KDM.Service.Restart.Service.RestartService), typeof(OBROVIK.Utility.FileStorage.FileStorage));
            // Runs only after db is set and before the device is inserted, so rows from an earlier
            // run cannot clash with the inserts below.
            CleanUp();
            stub = await DordalixStandIn.StartAsync(db, Agent, "AC-RT");
            url = stub.Url;
            GwDb.Scalar(db, $"INSERT INTO \"DeviceBaseInfo\"(\"device_id\",\"model_name\",\"ip_address\",\"host_name\",\"serial_number\") VALUES('{DeviceId}','Lexmark MS621','127.0.0.11','printer1','LXK4514A0B7')");
            GwDb.Scalar(db, $"INSERT INTO \"Device\"(\"device_id\",\"brand_name\",\"status\") VALUES('{DeviceId}','JALROVIK',1)");
            GwDb.Scalar(db, $"INSERT INTO \"DeviceConnectionParams\"(\"device_id\",\"use_snmpv1_v2\",\"read_community\",\"write_community\",\"snmp_timeout\",\"snmp_retries\") VALUES('{DeviceId}',1,'public','public',2,0)");
        }

        public Task DisposeAsync()
        {
            // The stub is stopped before the rows go, and the Gateway row StartAsync wrote is
            // removed by agent id.
            stub?.Dispose();
            CleanUp();
            GwDb.Scalar(db, $"DELETE FROM \"Gateway\" WHERE \"gateway_agent_id\" = '{Agent}'");
            Directory.Delete(folder, true);
            return Task.CompletedTask;
        }

        private void CleanUp()
        {
            // Every test row shares the rtjob- prefix (the device id, task ids from Create,
            // package ids from Firmware), so one prefix delete per table clears them; packages are
            // keyed by package_id.
            foreach (var (table, column) in new[] { ("DeviceConnectionParams", "device_id"), ("Device", "device_id"), ("DeviceBaseInfo", "device_id"),
                ("ReservedTasksDevices", "task_id"), ("ReservedTasks", "task_id"), ("ReservedTasksFwPackages", "package_id") })
                GwDb.Scalar(db, $"DELETE FROM \"{table}\" WHERE \"{column}\" STARTING WITH 'rtjob-'");
        }

        private static ReservedTask Create(string name, ReservedOperationType type, ReservedTaskOperation operation, params string[] deviceIds)
        {
            // Device ids go into the request's Id list; one task may target several devices, each
            // getting its own progress entry.
            return new ReservedTask { Id = "rtjob-" + name, Request = new ReservedTaskRequest { Id = deviceIds.ToList(), OperationType = type, ReservedTaskOperation = operation } };
        }

        /// <summary>Runs the job on the task (stored at the stand-in first) and returns the stand-in's status per device.</summary>
        private async Task<Dictionary<string, string>> Run<TJob>(ReservedTask task) where TJob : IJob, new()
        {
            (await http.PostAsync($"{url}/_stub/reservedtask/{Agent}", new StringContent($"<reserved_task><task_id>{task.Id}</task_id></reserved_task>"))).EnsureSuccessStatusCode();
            // The job is built and executed in process: its detail carries the task as JSON under
            // the ReservedTask key, the trigger is cast because TriggerFiredBundle takes an
            // IOperableTrigger, and the scheduler argument is null.
            var job = new TJob();
            var detail = JobBuilder.Create<TJob>().UsingJobData("ReservedTask", JsonConvert.SerializeObject(task)).Build();
            var trigger = (IOperableTrigger)TriggerBuilder.Create().StartNow().Build();
            await job.Execute(new JobExecutionContextImpl(null, new TriggerFiredBundle(detail, trigger, null, false, DateTimeOffset.UtcNow, null, null, null), job));
            // The stub's state holds an XML report for the task; each progress element becomes
            // device id to status, and ToDictionary throws if a device appears twice.
            string xml = (string)JObject.Parse(await http.GetStringAsync(url + "/_stub/state"))["tasks"][task.Id]["xml"];
            return XElement.Parse(xml).Elements("progress").ToDictionary(p => (string)p.Element("device_id"), p => (string)p.Element("status"));
        }

        /// <summary>Serves the content at the stand-in and returns its download URL.</summary>
        private async Task<string> Package(string name, byte[] content)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllBytes(path, content);
            // The stub serves the file from its local path and answers with the package id as a
            // JSON string, which goes into the download URL.
            var response = await http.PostAsync($"{url}/_stub/packages?type=rtjob&version=1&path={Uri.EscapeDataString(path)}", null);
            return $"{url}/api/packages/{JsonConvert.DeserializeObject<string>(await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync())}/file";
        }

        private async Task<(FirmwarePackage Package, byte[] Content)> Firmware()
        {
            // A GUID in the content makes its hash unique, so the raw_jobs check can't match a
            // file printed by an earlier test.
            byte[] content = Encoding.ASCII.GetBytes("%FIRMWARE " + Guid.NewGuid());
            var data = new FirmwareDataInformation { Filename = "fw.bin", DownloadUrl = await Package("fw.bin", content) };
            // A package with one download entry holding one data entry, the file just served.
            var package = new FirmwarePackage { PackageId = "rtjob-" + Guid.NewGuid(), DownloadInformation = new() { new FirmwareDownloadInformation { DataInformation = new() { data } } } };
            return (package, content);
        }

        private async Task<string[]> Printer(string list, string field)
        {
            return JObject.Parse(await http.GetStringAsync("http://127.0.0.11/_stub/state"))[list].Select(j => (string)j[field]).ToArray();
        }

        /// <summary>
        /// Lowercase hex SHA-256, the form compared with the sha256 fields the printer stub lists
        /// for raw jobs.
        /// </summary>
        private static string Sha256(byte[] content) => Convert.ToHexString(SHA256.HashData(content)).ToLowerInvariant();

        [Fact]
        public async Task RestartResetsThePrinterAndFailsTheUnknownDevice()
        {
            string sets = "/tmp/syrevo-printers/printer1.sets";
            // The stub's sets log grows across runs, so only lines after the current count are
            // compared.
            int before = File.Exists(sets) ? File.ReadAllLines(sets).Length : 0;

            var progress = await Run<DeviceRestartSyncJob>(Create("restart", ReservedOperationType.Restart,
                new ReservedTaskOperation { Restart = new ReservedTaskRestart { RestartType = ReservedTaskRestartType.Soft } }, DeviceId, "rtjob-unknown"));

            // Exactly one SNMP set must be appended for the soft restart, compared as the literal
            // line the stub writes.
            Assert.Equal(new[] { ".1.3.6.1.2.1.43.5.1.1.3.1 integer 4" }, File.ReadAllLines(sets).Skip(before));
            Assert.Equal("COMPLETED", progress[DeviceId]);
            // rtjob-unknown has no rows in gwdb, so the same task completes for the real device
            // and fails only for that one.
            Assert.Equal("FAILED", progress["rtjob-unknown"]);
        }

        [Fact]
        public async Task DeviceSettingPostsTheZippedEnvelopeToThePrinter()
        {
            // A GUID in the envelope lets the check find this test's request among all SOAP
            // requests the printer stub has logged.
            string envelope = $"<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><set_device_setting xmlns=\"urn:kdm:device:services\"><id>{Guid.NewGuid()}</id></set_device_setting></s:Body></s:Envelope>";
            var zip = new MemoryStream();
            // leaveOpen keeps the memory stream usable after the archive is disposed, and the
            // archive must be disposed before ToArray so the zip is complete.
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("setting.xml").Open()))
                writer.Write(envelope);

            var progress = await Run<DeviceSettingSyncJob>(Create("setting", ReservedOperationType.DeviceSetting,
                new ReservedTaskOperation { DeviceSetting = new ReservedTaskDeviceSetting { DownloadUrl = await Package("setting.zip", zip.ToArray()) } }, DeviceId));

            Assert.Contains(envelope, await Printer("soap_requests", "body"));
            Assert.Equal("COMPLETED", progress[DeviceId]);
        }

        [Fact]
        public async Task SendFilePrintsTheFileOnThePrinter()
        {
            byte[] content = Encoding.ASCII.GetBytes("%!PS send file " + Guid.NewGuid());

            var progress = await Run<DeviceSendFileSyncJob>(Create("sendfile", ReservedOperationType.SendFile,
                new ReservedTaskOperation { SendFile = new ReservedTaskSendFile { DownloadUrl = await Package("print.ps", content) } }, DeviceId));

            Assert.Contains(Sha256(content), await Printer("raw_jobs", "sha256"));
            Assert.Equal("COMPLETED", progress[DeviceId]);
        }

        [Fact]
        public async Task FirmwareUpgradeSendsThePackageFileToThePrinter()
        {
            var firmware = await Firmware();

            var progress = await Run<FirmwareUpgradeSyncJob>(Create("fw", ReservedOperationType.FwUpgrade,
                new ReservedTaskOperation { FwUpgrade = new ReservedTaskFwUpgrade { FirmwarePackage = firmware.Package } }, DeviceId));

            Assert.Contains(Sha256(firmware.Content), await Printer("raw_jobs", "sha256"));
            Assert.Equal("COMPLETED", progress[DeviceId]);
        }

        [Fact]
        public async Task AutoFirmwareUpgradeSendsThePackageFileToThePrinter()
        {
            var firmware = await Firmware();

            var progress = await Run<AutoFirmwareUpgradeSyncJob>(Create("autofw", ReservedOperationType.FwUpgradeTa,
                new ReservedTaskOperation { FwUpgradeTa = new ReservedTaskFwUpgradeTa { FirmwarePackage = firmware.Package } }, DeviceId));

            Assert.Contains(Sha256(firmware.Content), await Printer("raw_jobs", "sha256"));
            Assert.Equal("COMPLETED", progress[DeviceId]);
        }

        [Fact]
        public async Task PreprintingPrintsThePreprintFileAndSchedulesTheUpgrade()
        {
            var firmware = await Firmware();
            byte[] preprint = Encoding.ASCII.GetBytes("%!PS preprint " + Guid.NewGuid());
            var task = Create("preprint", ReservedOperationType.FwUpgradeTa, new ReservedTaskOperation
            {
                FwUpgradeTa = new ReservedTaskFwUpgradeTa { FirmwarePackage = firmware.Package, PreprintDownloadUrl = await Package("preprint.ps", preprint) }
            }, DeviceId);
            // The task is stored in gwdb first, since the final assertion reads job_info from its
            // ReservedTasks row.
            IoC.Instance().Get<IReservedTaskDataAccess>().SaveOrUpdateReservedTask(task);

            var progress = await Run<AutoFirmwareUpgradePreprintingSyncJob>(task);

            string[] printed = await Printer("raw_jobs", "sha256");
            Assert.Contains(Sha256(preprint), printed);
            // Preprinting prints only the preprint file; the firmware is left to the upgrade job
            // it schedules.
            Assert.DoesNotContain(Sha256(firmware.Content), printed);
            Assert.Equal("COMPLETED", progress[DeviceId]);
            var scheduler = IoC.Instance().Get<IClusteredScheduler>();
            // Single requires exactly one clustered upgrade job; its job data must carry this
            // task's package and its key name must appear in the task's job_info.
            IJobDetail upgrade = (await scheduler.GetClusteredJobs<AutoFirmwareUpgradeSyncJob>()).Single();
            Assert.Contains(firmware.Package.PackageId, upgrade.JobDataMap.GetString("ReservedTask"));
            Assert.Contains(upgrade.Key.Name, (string)GwDb.Scalar(db, "SELECT \"job_info\" FROM \"ReservedTasks\" WHERE \"task_id\" = @id", ("id", task.Id)));
            // Shuts down the scheduler resolved from the IoC once the checks are done.
            await scheduler.Shutdown();
        }
    }
}
