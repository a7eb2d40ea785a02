using System;
using System.Runtime.Serialization;
using SyreVo.Utility.DomainModel.DeviceRegistration.Enums;

namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    [DataContract(Name = "daSettings14andLater")]
    public class DaSettings14andLater : ICloneable
    {
        /// <summary>
        /// Gets or sets the connection mode that determines what DA will do.
        /// </summary>
        /// <value>
        /// The connection mode.
        /// </value>
        [DataMember(Name = "connectionMode")]
        public ConnectionModeEnum ConnectionMode { get; set; }


        /// <inheritdoc />
        public DaSettings14andLater Clone()
        {
            return (DaSettings14andLater) this.MemberwiseClone();
        }

        /// <inheritdoc />
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
