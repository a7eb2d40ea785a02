using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;

namespace OBROVIK.Utility.DomainModel.SystemConfiguration
{
    /// <summary>
    /// HTTPS mode of the web host and its certificates (PFX).
    /// </summary>
    public class SecurityConfiguration
    {
        public HttpsMode Https { get; set; }

        public byte[] LocalPfxCertificate { get; set; }

        public string LocalCertificatePassword { get; set; }

        public byte[] PfxCertificate { get; set; }

        public string CertificatePassword { get; set; }
    }
}
