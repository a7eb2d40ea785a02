/*
 * XML pair of a default unit's DefaultUnitType and its serial number; a null serial number is left
 * out.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class DefaultUnitInformation {
        [XmlElement("type")]
        public DefaultUnitType Type {
            get;
            set;
        }

        [XmlElement("serial_number")]
        public string SerialNumber {
            get;
            set;
        }
    }
}
