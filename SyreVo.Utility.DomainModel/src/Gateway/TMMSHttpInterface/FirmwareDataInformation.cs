/*
 * Describes one downloadable firmware file: name, file name, URL, checksum, version and size. Size
 * is a non-nullable int, so it is always written, as 0 if unset.
 */
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class FirmwareDataInformation
    {
        [XmlElement("name")]
        public string Name { get; set; }
        [XmlElement("filename")]
        public string Filename { get; set; }
        [XmlElement("download_url")]
        public string DownloadUrl { get; set; }
        [XmlElement("checksum")]
        public string Checksum { get; set; }
        [XmlElement("size")]
        public int Size { get; set; }
        [XmlElement("version")]
        public string Version { get; set; }
    }
}
