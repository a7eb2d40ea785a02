/*
 * Supplies the X.509 certificate for the service endpoints. When the cached database status is
 * ready, it reads the stored security configuration. If that configuration is absent, or no HTTPS
 * is set while always-encrypt is disabled, it creates a local certificate and saves it as the
 * startup configuration. Otherwise it loads the local or uploaded PFX. If the mode is no HTTPS, it
 * returns null. If no certificate bytes are stored, the database is not ready, or an exception
 * occurs, it generates a temporary certificate instead.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using OBROVIK.Main.Bootstrapper;
using OBROVIK.Service.SystemConfiguration.Services;
using OBROVIK.Utility.DomainModel.SystemConfiguration;
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;
using OBROVIK.Utility.FeatureSupport;
using SyreVo.Main.LauncherCommon.Initializers;

namespace SyreVo.Main.LauncherCommon.Helpers {
    internal class CertificateGenerator {
        private ConsoleLog<CertificateGenerator> console;
        private Bootstrapper bootstrapper;

        private DatabaseInitializer dbInitializer;
        private readonly ISystemSecurityService _securityService;

        public CertificateGenerator(Bootstrapper bootstrapper, DatabaseInitializer dbInitializer, ISystemSecurityService securityService) {
            this.bootstrapper = bootstrapper;
            this.dbInitializer = dbInitializer;
            _securityService = securityService;
            console = new ConsoleLog<CertificateGenerator>();
        }

        public X509Certificate2 GetCertificate(bool addToTrusted) {
            if (dbInitializer.CachedDatabaseConnectionStatus) {
                console.Info("Database is Ready");
                try {
                    SecurityConfiguration securityConfiguration = _securityService.GetInitialSecurityConfiguration();
                    
                    FeatureManager featureManager = new FeatureManager("SyreVo", bootstrapper.GetFeatureSet(), bootstrapper.GetBranding(), bootstrapper.GetConfiguration().GetCapabilities().Parse());

                    // If the security configuration was not defined, or the HTTPS mode is set to NO while AlwaysEncryptEndPoints is disabled, it will create a new local certificate.
                    if (securityConfiguration == null || (securityConfiguration.Https == 0 && (featureManager.GetCapabilityState(Capability.AlwaysEncryptEndPoints) == CapabilityState.Disabled))) {
                        // This path always adds the new certificate to the trusted store, whatever
                        // addToTrusted says. The raw bytes are kept so they can be saved as
                        // Base64.
                        var tupleCert = GenerateTrustedCertificate(true);
                        console.WriteInfo("Saving Startup Configuration...");
                        _securityService.SetStartUpConfiguration(new SecurityConfigurationSaved { Https = HttpsMode.Local, LocalPfxCertificateBase64 = ToBase64(tupleCert.Item1) });
                        return tupleCert.Item2;
                    }

                    // Depending on the Https mode, load the local or the uploaded certificate
                    if (securityConfiguration.Https != HttpsMode.No) {
                        console.WriteInfo("SecurityConfiguration: HttpsMode: " + securityConfiguration.Https.ToString());
                        // Local mode reads LocalPfxCertificate; every other mode except No reads
                        // the uploaded PfxCertificate.
                        var certificate = securityConfiguration.Https == HttpsMode.Local ? securityConfiguration.LocalPfxCertificate : securityConfiguration.PfxCertificate;
                        if (certificate != null) {
                            // The password is chosen by comparing array references. The uploaded
                            // password is used only when the selected bytes are the PfxCertificate
                            // array itself.
                            var certificatePassword = certificate == securityConfiguration.PfxCertificate ? securityConfiguration.CertificatePassword : securityConfiguration.LocalCertificatePassword;
                            // Null bytes skip this return and fall through to the temporary
                            // certificate at the end.
                            return new X509Certificate2(certificate, certificatePassword);
                        }
                    }
                    else {
                        return null;
                    }
                }
                catch (Exception ex) {
                    // After the error is logged, the database connection is re-checked only to log
                    // its status, and execution continues to the temporary certificate.
                    console.WriteError("Error occurred during the initialization of Security Configuration: " + ex.ToString());
                    if(dbInitializer.DoubleCheckDatabaseConnection(bootstrapper, bootstrapper.GetConfiguration().GetDatabaseConfig())) {
                        console.WriteInfo($"Database Ready status: {dbInitializer.CachedDatabaseConnectionStatus}");
                    }
                }
            }

            // if there is no certificate configured, generate a temporary one for the process.
            return GenerateTrustedCertificate(addToTrusted).Item2;
        }

        private Tuple<byte[], X509Certificate2> GenerateTrustedCertificate(bool addToTrusted) {
            console.Info("Creating a certificate...");
            // The async generation is blocked on with Result, so any failure surfaces here on the
            // calling thread.
            var certificateBytes = _securityService.GenerateCertificateAsync(new GenerateCertificateSettings(CertificateAlgorithm.RsaSha256, 4096, 365 * 3, null)).Result;
            // The PFX bytes are loaded with an empty password, and the private key is stored in
            // the machine key set.
            var certificate = new X509Certificate2(certificateBytes, "", X509KeyStorageFlags.MachineKeySet);
            if (addToTrusted)
                _securityService.AddToTrusted(certificate, "SyreVo Trusted Certificates");
            // The tuple returns both the raw PFX bytes, which callers persist, and the loaded
            // certificate, which callers use.
            return Tuple.Create(certificateBytes, certificate);
        }

        private string ToBase64(byte[] data) {
            // Null input yields null rather than an exception.
            if (data == null) {
                return null;
            }
            return Convert.ToBase64String(data);
        }

    }
}
