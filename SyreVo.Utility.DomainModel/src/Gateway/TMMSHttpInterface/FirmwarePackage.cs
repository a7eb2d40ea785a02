/*
 * Describes a firmware package aimed at one or more devices: target device IDs, version, size,
 * publisher, per-type download lists and agent download lists, with types drawn from the Package
 * and Gateway namespaces. Each List property serializes as repeated elements named by its
 * attribute, with no wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.Enum;
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class FirmwarePackage
    {
        [XmlElement("device_id")]
        public List<string> DeviceIds { get; set; }
        [XmlElement("package_version")]
        public string PackageVersion { get; set; }
        [XmlElement("total_size")]
        public int TotalSize { get; set; }
        [XmlElement("description")]
        public string Description { get; set; }
        [XmlElement("download_information")]
        public List<FirmwareDownloadInformation> DownloadInformation { get; set; }
        [XmlElement("absolute_target_name")]
        public List<string> AbsoluteTargetName { get; set; }
        [XmlElement("create_date")]
        public DateEntry CreateDate { get; set; }
        [XmlElement("release_type")]
        public string ReleaseType { get; set; }
        [XmlElement("package_type")]
        public PackageType PackageType { get; set; }
        [XmlElement("package_publisher")]
        public string PackagePublisher { get; set; }
        [XmlElement("package_id")]
        public string PackageId { get; set; }
        [XmlElement("agent_download_information")]
        public List<AgentFwDownloadInformation> AgentDownloadInformation { get; set; }
        /// <summary>
        /// OnOffType is not nullable here, so is_encrypted_url is always written, carrying the
        /// enum's zero value when the property is never assigned.
        /// </summary>
        [XmlElement("is_encrypted_url")]
        public OnOffType IsEncryptedUrl { get; set; }
    }
}
