/*
 * Sets up the web host's security: reads and saves the start-up configuration, generates a
 * self-signed certificate as PFX bytes, and adds certificates to a store.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using OBROVIK.Utility.DomainModel.SystemConfiguration;

namespace OBROVIK.Service.SystemConfiguration.Services
{
    public interface ISystemSecurityService
    {
        SecurityConfiguration GetInitialSecurityConfiguration();

        void SetStartUpConfiguration(SecurityConfigurationSaved configuration);

        Task<byte[]> GenerateCertificateAsync(GenerateCertificateSettings settings);

        void AddToTrusted(X509Certificate2 certificate, string storeName);
    }
}
