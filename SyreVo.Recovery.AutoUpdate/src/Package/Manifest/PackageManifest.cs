/*
 * Holds the version strings and metadata of an installed or pending package, as read from and
 * written to the manifest JSON.
 */
using System.Runtime.Serialization;

namespace SyreVo.Recovery.AutoUpdate.Package.Manifest
{
    /// <summary>
    /// Json.NET honours these data-contract attributes, so the JSON keys are the camel-case names
    /// given and only marked members are serialized.
    /// </summary>
    [DataContract(Name = "packageManifest")]
    public class PackageManifest
    {
        [DataMember(Name = "manifestVersion")]
        public string ManifestVersion { get; set; }

        [DataMember(Name = "masterVersion")]
        public string MasterVersion { get; set; }

        [DataMember(Name = "replicaVersion")]
        public string ReplicaVersion { get; set; }

        [DataMember(Name = "gwManagerServiceVersion")]
        public string GWManagerServiceVersion { get; set; }

        [DataMember(Name = "recoveryServiceVersion")]
        public string RecoverServiceVersion { get; set; }

        [DataMember(Name = "updateTimestamp")]
        public string UpdateTimestamp { get; set; }

        [DataMember(Name = "recoveryScripts")]
        public string[] RecoveryScripts { get; set; }

        /// <summary>
        /// Used in debug logs; prints Replica before Master, unlike the property order.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Manifest [{0}]; Replica: [{1}]; Master: [{2}]; GWService: [{3}]; Recovery: [{4}]; Timestamp: [{5}]",
                ManifestVersion, ReplicaVersion, MasterVersion, GWManagerServiceVersion, RecoverServiceVersion, UpdateTimestamp);
        }
    }
}
