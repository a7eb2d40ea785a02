/*
 * Drives both registration paths, the SOAP-based WsdlRegistrationController and the login-based
 * HttpRegistrationController, against the stub printers and then reads each stub's JSON state to
 * see what the printer received. A stub's state outlives a single test, so registration counts are
 * compared as before plus one rather than as absolute numbers. Wrong-password cases check that
 * each path reports the refusal with its own DeviceRegistrationError.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.Ioc;
using SyreVo.AccessDevice.DeviceRegistration.Exceptions;
using SyreVo.AccessDevice.DeviceRegistration.HTTP;
using SyreVo.AccessDevice.DeviceRegistration.Models;
using SyreVo.AccessDevice.DeviceRegistration.Models.Options;
using SyreVo.AccessDevice.DeviceRegistration.WSDL;
using Xunit;

namespace SyreVo.Tests.DeviceRegistration
{
    // Registration of a printer over its own SOAP services / web server. Needs the printer stand-ins
    // (stubs/printers/start.sh, which also starts device_services.py: user Admin/Admin). In the "Database"
    // collection only because it sets the static IoC.
    [Collection("Database")]
    public class PrinterRegistrationTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this replaces the static IoC before every
        /// test with a provider holding only logging services.
        /// </summary>
        public PrinterRegistrationTests()
        {
            var services = new ServiceCollection();
            services.AddLogging();
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
        }

        /// <summary>
        /// Login credentials for the stub's device services; tests pass a different password to
        /// provoke an authorization failure.
        /// </summary>
        private static DeviceAdaptorParams Printer(string ip, string password = "Admin")
        {
            return new DeviceAdaptorParams { IpAddress = ip, LoginUserName = "Admin", LoginPassword = password };
        }

        /// <summary>
        /// The proxy port given here reaches the printer as the text 3128 in its state, which the
        /// first test checks.
        /// </summary>
        private static RegistrationOptions Options()
        {
            return new RegistrationOptions
            {
                ServerUrl = "http://127.0.0.1:18081",
                AccessCode = "AC-LOCAL",
                Proxy = new RegistrationProxy { Host = "127.0.0.1", Port = 3128 }
            };
        }

        /// <summary>
        /// Reads the stub printer's state document from its private endpoint over plain HTTP, with
        /// a short-lived client per call.
        /// </summary>
        private static async Task<JObject> PrinterState(string ip)
        {
            using var client = new HttpClient();
            return JObject.Parse(await client.GetStringAsync($"http://{ip}/_stub/state"));
        }

        [Fact]
        public async Task WsdlRegistrationTurnsMaintenanceOnSetsProxyAndRegisters()
        {
            var before = (int)(await PrinterState("127.0.0.11"))["registrations"];

            // HttpsHostName is the mode the state must then show as the HTTPS connect type.
            await new WsdlRegistrationController("PD_1", Printer("127.0.0.11")).RegisterAsync(Options(), ConnectionMode.HttpsHostName);

            var state = await PrinterState("127.0.0.11");
            Assert.Equal(before + 1, (int)state["registrations"]);
            Assert.Equal("ON", (string)state["remote_maintenance_mode"]);
            Assert.Equal("REMOTE_MAINTENANCE_CONNECT_TYPE_HTTPS", (string)state["connect_mode"]);
            Assert.Equal("PROXY_MODE_TYPE_MAN_HTTP", (string)state["http_proxy"]["proxy_mode"]);
            Assert.Equal("3128", (string)state["http_proxy"]["proxy_port_number_http"]);
            Assert.Equal("AC-LOCAL", (string)state["registration"]["access_code"]);
        }

        [Fact]
        public async Task WsdlRegistrationAppliesAChangedProxyBypassList()
        {
            // A first registration without a bypass list, so the second one has to change an
            // already set proxy configuration.
            await new WsdlRegistrationController("PD_1", Printer("127.0.0.11")).RegisterAsync(Options(), ConnectionMode.HttpsHostName);
            var options = Options();
            options.Proxy.NotUseProxy = "printer.local";

            await new WsdlRegistrationController("PD_1", Printer("127.0.0.11")).RegisterAsync(options, ConnectionMode.HttpsHostName);

            Assert.Equal("printer.local", (string)(await PrinterState("127.0.0.11"))["http_proxy"]["not_use_proxy"]);
        }

        [Fact]
        public async Task WsdlRegistrationWithAWrongPasswordFailsWithTheDevicesReason()
        {
            // Called without a connection mode, so the method's default is used; the failure must
            // still carry the device's reason.
            var e = await Assert.ThrowsAsync<DeviceRegistrationException>(
                () => new WsdlRegistrationController("PD_1", Printer("127.0.0.11", "wrong")).RegisterAsync(Options()));
            Assert.Equal(DeviceRegistrationError.Wsdl_Authorization_InvalidPassword, e.Error);
        }

        [Fact]
        public async Task HttpRegistrationLogsInAsAdministratorAndRegisters()
        {
            var before = (int)(await PrinterState("127.0.0.12"))["registrations"];

            await new HttpRegistrationController("PD_2", "printer2", Printer("127.0.0.12")).RegisterAsync(Options());

            var state = await PrinterState("127.0.0.12");
            Assert.Equal(before + 1, (int)state["registrations"]);
            Assert.Equal("http", (string)state["registration"]["via"]);
            Assert.Equal("printer2", (string)state["registration"]["host_name"]);

            // The HTTP path refuses a wrong password with a different error than the SOAP path,
            // Http_Authorization_AccessDenied.
            var e = await Assert.ThrowsAsync<DeviceRegistrationException>(
                () => new HttpRegistrationController("PD_2", "printer2", Printer("127.0.0.12", "wrong")).RegisterAsync(Options()));
            Assert.Equal(DeviceRegistrationError.Http_Authorization_AccessDenied, e.Error);
        }
    }
}
