/*
 * Per-target outcome of a discovery: the address, device id, result type, details text and
 * identity fields (host name, model, serial), plus an open ResultDetails map of extra values.
 * Every member has a camelCase DataMember name and none is required, so any member may be missing
 * and read as null. In that case JobResult falls back to 0, which is Unknown.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using OBROVIK.Utility.DomainModel.Discovery.Enums;

namespace OBROVIK.Utility.DomainModel.Discovery
{
    /// <summary>Result of the discovery of one target, stored as JSON in the operation result ("Result").</summary>
    [DataContract(Name = "discoveryJobResult")]
    public class DiscoveryJobResult
    {
        [DataMember(Name = "deviceIp")]
        public string DeviceIp { get; set; }

        [DataMember(Name = "deviceId")]
        public string DeviceId { get; set; }

        [DataMember(Name = "jobResult")]
        public DiscoveryResultType JobResult { get; set; }

        [DataMember(Name = "jobDetails")]
        public string JobDetails { get; set; }

        [DataMember(Name = "hostName")]
        public string HostName { get; set; }

        [DataMember(Name = "modelName")]
        public string ModelName { get; set; }

        [DataMember(Name = "serialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// The values are typed object, so their runtime types after deserialization depend on the
        /// serializer used.
        /// </summary>
        [DataMember(Name = "resultDetails")]
        public Dictionary<string, object> ResultDetails { get; set; }
    }
}
