/*
 * Three optional port numbers, for operations, web and one further connection; each is null when
 * not given rather than 0.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class GatewayPorts
    {
        [DataMember(Name = "operations_port")]
        public int? OperationsPort { get; set; }

        [DataMember(Name = "web_port")]
        public int? WebPort { get; set; }

        [DataMember(Name = "dordalix_connection_port")]
        public int? DordalixConnectionPort { get; set; }
    }
}
