/*
 * Restart kinds serialized under the data contract name restartType, with DEVICE as 0 and NETWORK
 * as 1.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    [DataContract(Name = "restartType")]
    public enum ReservedTaskRestartType
    {
        /// <summary>
        /// DEVICE
        /// </summary>
        [EnumMember]
        DEVICE,
        /// <summary>
        /// NETWORK
        /// </summary>
        [EnumMember]
        NETWORK,
        /// <summary>
        /// Soft and Reset share the values 0 and 1 and carry no EnumMember attribute.
        /// </summary>
        Soft = DEVICE,
        Reset = NETWORK,
    }
}
