/*
 * Saved form of the HTTPS settings: the mode plus the local PFX certificate as a Base64 string,
 * instead of the byte array that SecurityConfiguration holds.
 */
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;

namespace OBROVIK.Utility.DomainModel.SystemConfiguration
{
    public class SecurityConfigurationSaved
    {
        public HttpsMode Https { get; set; }

        public string LocalPfxCertificateBase64 { get; set; }
    }
}
