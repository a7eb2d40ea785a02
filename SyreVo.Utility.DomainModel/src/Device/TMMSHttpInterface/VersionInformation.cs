/*
 * Pairs a version string with its type; the type element is parsed into the VersionInformationType
 * enum and the version stays as text.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class VersionInformation
    {
        [XmlElement("type")]
        public VersionInformationType VersionInformationType { get; set; }

        [XmlElement("version")]
        public string Version { get; set; }

        public VersionInformation() { }
    }
}
