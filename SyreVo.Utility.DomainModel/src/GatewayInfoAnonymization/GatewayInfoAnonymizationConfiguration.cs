/*
 * Data contract with one nullable flag, so an absent isEnabled stays null rather than becoming
 * false.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.GatewayInfoAnonymization {
    [DataContract]
    public class GatewayInfoAnonymizationConfiguration {
        [DataMember(Name = "isEnabled")]
        public bool? IsEnabled { get; set; }
    }
}
