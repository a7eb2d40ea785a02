/*
 * Groups firmware files under one VersionInformationType from the Device namespace and a version
 * string. Each FirmwareDataInformation item becomes a repeated data_information element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class FirmwareDownloadInformation
    {
        [XmlElement("type")]
        public VersionInformationType Type { get; set; }
        [XmlElement("version")]
        public string Version { get; set; }
        [XmlElement("data_information")]
        public List<FirmwareDataInformation> DataInformation { get; set; }
    }
}
