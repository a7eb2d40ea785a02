/*
 * XML description of a device's capabilities. Duplex, color and the black-and-white speed are
 * non-nullable and always written. The color speed and TdrsDevice are nullable, and their
 * ShouldSerialize methods write them only when set.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class DeviceCapability {
        [XmlElement("duplex")]
        public OnOffType DuplexSupport {
            get;
            set;
        }

        [XmlElement("color")]
        public OnOffType ColorSupport {
            get;
            set;
        }

        [XmlElement("print_speed_bw")]
        public int PrintSpeedBW {
            get;
            set;
        }

        [XmlElement("print_speed_color")]
        public int? PrintSpeedColor {
            get;
            set;
        }

        [XmlElement("tdrs_device")]
        public OnOffType? TdrsDevice {
            get;
            set;
        }

        /// <summary>
        /// XmlSerializer links these methods to PrintSpeedColor and TdrsDevice by name.
        /// </summary>
        public bool ShouldSerializePrintSpeedColor() {
            return this.PrintSpeedColor.HasValue;
        }

        public bool ShouldSerializeTdrsDevice() {
            return this.TdrsDevice.HasValue;
        }
    }
}
