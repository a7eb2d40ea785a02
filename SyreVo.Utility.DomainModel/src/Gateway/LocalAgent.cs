/*
 * Data contract carrying a local agent's version as a string.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "localAgent")]
    public class LocalAgent
    {
        [DataMember(Name = "version")]
        public string Version { get; set; }
    }
}
