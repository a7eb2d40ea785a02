/*
 * Data contract, named packageManifest, for the versions of a gateway's packages, their update
 * timestamp and recovery script names, with a one-line text form.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "packageManifest")]
    public class GatewayPackageVersions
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
        /// Prints six fields in a fixed order and leaves out RecoveryScripts. A null value prints
        /// as empty brackets, so ManifestVersion "1.2" with nothing else set gives "Manifest [1.2];
        /// Replica: []; Master: []; ..." up to "Timestamp: []".
        /// </summary>
        public override string ToString()
        {
            return $"Manifest [{ManifestVersion}]; Replica: [{ReplicaVersion}]; Master: [{MasterVersion}]; GWService: [{GWManagerServiceVersion}]; Recovery: [{RecoverServiceVersion}]; Timestamp: [{UpdateTimestamp}]";
        }
    }
}
