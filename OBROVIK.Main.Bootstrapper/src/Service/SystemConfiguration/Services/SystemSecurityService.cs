/*
 * Handles the web host's security configuration without the dependency container. The start-up
 * settings are kept as indented JSON in conf/SecurityConfiguration.json under the working
 * directory. Saving decodes the Base64 PFX into bytes and stores an empty password, which matches
 * the empty password GenerateCertificateAsync exports with. Certificates are created in memory and
 * can be added to a named store of the current user.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OBROVIK.Utility.DomainModel.SystemConfiguration;

namespace OBROVIK.Service.SystemConfiguration.Services
{
    /// <summary>
    /// Security configuration of the web host, usable before the container exists: the start-up configuration is kept in
    /// conf/SecurityConfiguration.json; certificates are self-signed and trusted through a store of the current user.
    /// </summary>
    public class SystemSecurityService : ISystemSecurityService
    {
        private static string ConfigurationFile => Path.Combine(Directory.GetCurrentDirectory(), "conf", "SecurityConfiguration.json");

        public SecurityConfiguration GetInitialSecurityConfiguration()
        {
            // Returns null, not a default object, when the file does not exist, so callers must
            // handle a first start.
            return File.Exists(ConfigurationFile) ? JsonConvert.DeserializeObject<SecurityConfiguration>(File.ReadAllText(ConfigurationFile)) : null;
        }

        public void SetStartUpConfiguration(SecurityConfigurationSaved configuration)
        {
            var saved = new SecurityConfiguration
            {
                Https = configuration.Https,
                LocalPfxCertificate = configuration.LocalPfxCertificateBase64 == null ? null : Convert.FromBase64String(configuration.LocalPfxCertificateBase64),
                LocalCertificatePassword = string.Empty
            };
            File.WriteAllText(ConfigurationFile, JsonConvert.SerializeObject(saved, Formatting.Indented));
        }

        public Task<byte[]> GenerateCertificateAsync(GenerateCertificateSettings settings)
        {
            // Runs the key generation and export on the thread pool and returns that task.
            return Task.Run(() =>
            {
                using (RSA rsa = RSA.Create(settings.KeySize))
                {
                    var request = new CertificateRequest("CN=" + (settings.SubjectName ?? "localhost"), rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    var names = new SubjectAlternativeNameBuilder();
                    names.AddDnsName("localhost");
                    names.AddIpAddress(System.Net.IPAddress.Loopback);
                    request.CertificateExtensions.Add(names.Build());
                    // Validity starts one day in the past. For example, generated at noon UTC with
                    // ValidityDays 365, it is valid from the previous noon until noon 365 days
                    // later.
                    using (X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(settings.ValidityDays)))
                    {
                        // Exported with an empty password, matching the empty
                        // LocalCertificatePassword that SetStartUpConfiguration saves.
                        return certificate.Export(X509ContentType.Pfx, string.Empty);
                    }
                }
            });
        }

        public void AddToTrusted(X509Certificate2 certificate, string storeName)
        {
            using (var store = new X509Store(storeName, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificate);
            }
        }
    }
}
