/*
 * Wraps one FirmwarePackage as the firmware_package element of a firmware-upgrade operation.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskFwUpgrade
    {
        [XmlElement("firmware_package")]
        public FirmwarePackage FirmwarePackage{ get; set; }
    }
}
