/*
 * Builds a process's ServiceUrlConfiguration from the bootstrapper's configuration, keyed by the
 * process id. It copies the HTTP and HTTPS ports only when they are positive. It defaults a blank
 * host to a wildcard and picks the IP from the feature set, either localhost or the machine's
 * first IPv4 address from DNS.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Utility.Common.Log;
using OBROVIK.Utility.DomainModel.FeatureSupport;
using SyreVo.Main.LauncherCommon.Models;

namespace SyreVo.Main.LauncherCommon.Helpers {
    internal class ServiceUrlFactory {
        private Bootstrapper bootstrapper;
        private ILogger<ServiceUrlFactory> logger;

        public ServiceUrlFactory(Bootstrapper bootstrapper) {
            this.bootstrapper = bootstrapper;
            logger = Logger.Create<ServiceUrlFactory>();
        }

        public ServiceUrlConfiguration CreateServiceUrlConfig(X509Certificate2 certificate, FeatureSet featureSet, string procId) {
            ServiceUrlConfiguration config = new ServiceUrlConfiguration { Certificate = certificate };

            var configuration = bootstrapper.GetConfiguration();
            // Http Port
            int httpPort = configuration.GetPort(procId);
            // Zero or negative ports are not copied, so HttpPort keeps whatever default
            // ServiceUrlConfiguration gives it.
            if (httpPort > 0) {
                config.HttpPort = httpPort;
            }
            else {
                logger.LogDebug("Http port is unavailable");
            }

            // Https Port
            int httpsPort = configuration.GetPortHttps(procId);
            if (httpsPort > 0) {
                config.HttpsPort = httpsPort;
            }
            else {
                logger.LogDebug("Https port is unavailable");
            }

            // Host
            config.Host = configuration.GetHost(procId);
            if (string.IsNullOrWhiteSpace(config.Host)) {
                // A null, empty or whitespace host becomes "*"; for example, "  " yields "*".
                config.Host = "*";
            }

            // Ip Address
            if (featureSet == FeatureSet.P3 || featureSet == FeatureSet.P4 || featureSet == FeatureSet.P5)
                config.Ip = "localhost";
            else
                config.Ip = GetLocalIPAddress();

            return config;
        }

        private string  GetLocalIPAddress() {
            var host = Dns.GetHostName();
            // This blocks on the async DNS lookup and returns the first IPv4 (InterNetwork)
            // address in resolution order. A host with only IPv6 addresses reaches the exception
            // below.
            var result = Dns.GetHostAddressesAsync(host).Result;
            foreach (var ip in result) {
                if (ip.AddressFamily == AddressFamily.InterNetwork) {
                    return ip.ToString();
                }
            }
            throw new Exception("Local IP Address Not Found!");
        }

    }
}
