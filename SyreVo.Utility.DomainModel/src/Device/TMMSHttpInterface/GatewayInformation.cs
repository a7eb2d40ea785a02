/*
 * Holds an optional gateway connection type. The ShouldSerialize method leaves connection_type out
 * entirely while the value is null.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class GatewayInformation
    {
        [XmlElement("connection_type")]
        public GatewayConnectionType? GatewayConnectionType { get; set; }

        public bool ShouldSerializeGatewayConnectionType()
        {
            return this.GatewayConnectionType.HasValue;
        }
    }
}
