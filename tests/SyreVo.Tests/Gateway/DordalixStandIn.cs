/*
 * Starts the Python stub server on a free local port, obtains tokens from it for an agent, and
 * records that agent as the single Gateway row in gwdb. PrepareServices separately assembles the
 * service container that the gateway's jobs resolve through the static IoC. Call PrepareServices
 * first, since StartAsync writes through the connection string it returns. Dispose kills the stub
 * process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.Utility.Ioc;
using SyreVo.Service.Gateway.Activation;
using SyreVo.Tests.MasterModules;

namespace SyreVo.Tests.Gateway
{
    /// <summary>
    /// The DORDALIX stand-in (stubs/dordalix) on a free port with a token issued to an agent, which is written as gwdb's
    /// only "Gateway" row; and the IoC of the gateway's jobs.
    /// </summary>
    internal sealed class DordalixStandIn : IDisposable
    {
        /// <summary>
        /// The stub process, owned by this object and killed in Dispose.
        /// </summary>
        private readonly Process process;

        private DordalixStandIn(Process process, string url, string accessToken)
        {
            this.process = process;
            Url = url;
            AccessToken = accessToken;
        }

        public string Url { get; }

        public string AccessToken { get; }

        /// <summary>The gateway's services, the [ImplementationOf] classes of the given types' assemblies and <paramref name="more"/>, in the IoC; returns gwdb's connection string.</summary>
        public static string PrepareServices(Action<IServiceCollection> more, params Type[] scanned)
        {
            var services = new ServiceCollection();
            string connectionString = GwDb.Prepare(services);
            GatewayServiceActivator.RegisterServices(services);
            more?.Invoke(services);
            // Earlier registrations, from GwDb.Prepare, the gateway activator or more, take
            // precedence: a scanned type is added only if nothing serves its service type yet, and
            // among scanned types the first one found wins.
            foreach (Type type in scanned.Append(typeof(OBROVIK.DataAccess.Data.Device.DeviceDataAccess)).Append(typeof(OBROVIK.Utility.Resources.ResourceManager)).SelectMany(t => t.Assembly.GetTypes()))
            {
                var implementationOf = (ImplementationOfAttribute)Attribute.GetCustomAttribute(type, typeof(ImplementationOfAttribute));
                if (implementationOf != null && !services.Any(s => s.ServiceType == implementationOf.ServiceType))
                    services.AddSingleton(implementationOf.ServiceType, type);
            }
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            return connectionString;
        }

        public static async Task<DordalixStandIn> StartAsync(string connectionString, string agentId, string accessCode)
        {
            // Port 0 lets the OS pick a free port; the listener is stopped again so the stub can
            // bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs/dordalix/dordalix_stub.py")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            var info = new ProcessStartInfo("python3") { RedirectStandardOutput = true };
            // Splitting the URL on ':' gives the scheme, the host part and the port, so index 2 is
            // the port.
            foreach (string arg in new[] { Path.Combine(root, "stubs/dordalix/dordalix_stub.py"), "--port", url.Split(':')[2], "--access-code", accessCode })
                info.ArgumentList.Add(arg);
            Process process = Process.Start(info);
            // Waits for the stub's first output line as the sign that it is up before the token
            // request is sent.
            process.StandardOutput.ReadLine();
            using var http = new HttpClient();
            var tokens = XDocument.Parse(await (await http.PostAsync(url + "/api/auth/token", new StringContent(
                $"<request><client-id>{agentId}</client-id><grant-type>code</grant-type><code>{accessCode}</code></request>"))).Content.ReadAsStringAsync()).Root;
            GwDb.Scalar(connectionString, "DELETE FROM \"Gateway\"");
            // The stored access token is a dash while the refresh token is the issued one; the
            // issued access token is kept in AccessToken instead.
            GwDb.Scalar(connectionString, "INSERT INTO \"Gateway\"(\"gateway_agent_id\",\"device_rest_url\",\"access_code\",\"access_token\",\"refresh_token\",\"registration_time\",\"restart_time\") " +
                "VALUES(@agent, @url, @code, '-', @refresh, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP)", ("agent", agentId), ("url", url), ("code", accessCode), ("refresh", tokens.Element("refresh-token").Value));
            return new DordalixStandIn(process, url, tokens.Element("access-token").Value);
        }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }
}
