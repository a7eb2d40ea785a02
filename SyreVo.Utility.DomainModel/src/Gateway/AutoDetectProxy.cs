/*
 * Data contract for a detected proxy as host and port; Port is nullable, so an absent port stays
 * null rather than 0.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "autoDetectProxy")]
    public class AutoDetectProxy
    {
        [DataMember(Name = "host")]
        public string Host { get; set; }

        [DataMember(Name = "port")]
        public int? Port { get; set; }
    }
}
