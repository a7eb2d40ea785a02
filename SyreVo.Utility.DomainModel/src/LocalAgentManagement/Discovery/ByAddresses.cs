/*
 * Discovery criterion listing addresses as strings; Required rejects a null list but lets an empty
 * one through.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.Discovery
{
    [DataContract(Name = "byAddresses")]
    public class ByAddresses
    {
        [DataMember(Name ="addresses")]
        [Required]
        public IEnumerable<string> Addresses { get; set; }
    }
}
