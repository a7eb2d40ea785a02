/*
 * Same shape as ByAddresses under the contract name byImportingAddresses, so the two differ only
 * by type; [Required] rejects a null list but not an empty one.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace OBROVIK.Utility.DomainModel.Discovery
{
    [DataContract(Name = "byImportingAddresses")]
    public class ByImportingAddresses
    {
        [DataMember(Name = "addresses")]
        [Required]
        public IEnumerable<string> Addresses { get; set; }
    }
}
