/*
 * Plain bag of process settings. Nothing here checks or defaults a value, so an unset string stays
 * null and IsSecureMode stays false.
 */
using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.FeatureSupport;
using OBROVIK.Utility.DomainModel.SystemConfiguration;

namespace OBROVIK.Utility.DomainModel.Application
{
    /// <summary>
    /// Settings of the running process, handed to the modules as IOptions&lt;AppSettings&gt;.
    /// </summary>
    public class AppSettings
    {
        public string ConnectionString { get; set; }

        public DatabaseSettings DatabaseSettings { get; set; }

        public Dictionary<string, string> QuartzSettings { get; set; }

        public string DORDALIXUrlPattern { get; set; }

        public FeatureSet FeatureSet { get; set; }

        public string Branding { get; set; }

        public string TrustedCertificatesThumbprintsRegistryKey { get; set; }

        /// <summary>
        /// Nullable, so an unset port can be told apart from a configured one.
        /// </summary>
        public int? DORDALIXConnectionPort { get; set; }

        public bool IsSecureMode { get; set; }

        public string UIProcessUrl { get; set; }

        /// <summary>
        /// Ports are kept as strings, not numbers; parsing is left to the code that uses them.
        /// </summary>
        public string HttpPort { get; set; }

        public string HttpsPort { get; set; }
    }
}
