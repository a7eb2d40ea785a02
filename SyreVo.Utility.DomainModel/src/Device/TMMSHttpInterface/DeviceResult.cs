/*
 * Pairs a device id with its state and posted result, carrying the state through a string
 * property.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class DeviceResult
    {
        [XmlElement("device_id")]
        public string DeviceId { get; set; }

        [XmlIgnore]
        public DeviceStateType State { get; set; }

        [XmlElement("state")]
        public string StateAsString
        {
            get
            {
                return State.ToString();
            }
            set
            {
                // Empty text maps to MANAGED. If the state element is absent, the setter never
                // runs and State keeps its default.
                if (String.IsNullOrEmpty(value))
                {
                    this.State = DeviceStateType.MANAGED;
                }
                else
                {
                    // Case-sensitive: an unknown name throws and aborts deserialization.
                    this.State = (DeviceStateType)System.Enum.Parse(typeof(DeviceStateType), value);
                }
            }
        }

        [XmlElement("result")]
        public PostResult Result { get; set; }

        public DeviceResult()
        { }
    }
}
