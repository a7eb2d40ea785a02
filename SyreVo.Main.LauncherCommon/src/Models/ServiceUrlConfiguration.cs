/*
 * Works out the web host's scheme, port and URLs from optional HTTP and HTTPS ports and a
 * certificate. Each derived value is recomputed from the settable properties every time it is
 * read.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace SyreVo.Main.LauncherCommon.Models {
    /// <summary>
    /// Ports, host and certificate of the web host: HTTPS when there is a certificate and an HTTPS port, else HTTP.
    /// </summary>
    public class ServiceUrlConfiguration {
        public X509Certificate2 Certificate { get; set; }

        public int? HttpPort { get; set; }

        public int? HttpsPort { get; set; }

        public string Host { get; set; }

        public string Ip { get; set; }

        /// <summary>
        /// HTTPS needs both a certificate and an HTTPS port; with only one of them the host falls
        /// back to HTTP.
        /// </summary>
        public bool IsHttps => Certificate != null && HttpsPort.HasValue;

        public string TargetScheme => IsHttps ? "https" : "http";

        /// <summary>
        /// With HttpPort 80, HttpsPort 443 and a certificate this gives 443. Without the
        /// certificate it gives 80, and with no HTTP port either it gives 0.
        /// </summary>
        public int TargetPort => IsHttps ? HttpsPort.Value : HttpPort.GetValueOrDefault();

        public string GetTargetUrl() {
            return $"{TargetScheme}://{Host}:{TargetPort}";
        }

        /// <summary>
        /// Lists each URL that can be served. Both ports plus a certificate yield the http and
        /// https URLs, while an HTTPS port without a certificate adds no https URL.
        /// </summary>
        public IEnumerable<string> GetAvailableUrls() {
            if (HttpPort.HasValue)
                yield return $"http://{Host}:{HttpPort}";
            if (IsHttps)
                yield return $"https://{Host}:{HttpsPort}";
        }

        /// <summary>
        /// Uses the same scheme and port as GetTargetUrl, with Ip in place of Host.
        /// </summary>
        public string GetIpUrlAddress() {
            return $"{TargetScheme}://{Ip}:{TargetPort}";
        }
    }
}
