/*
 * Wraps a FirmwarePackage like ReservedTaskFwUpgrade and adds a preprint_download_url string
 * alongside it.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskFwUpgradeTa
    {
        [XmlElement("firmware_package")]
        public FirmwarePackage FirmwarePackage{ get; set; }
        [XmlElement("preprint_download_url")]
        public string PreprintDownloadUrl { get; set; }
    }
}
