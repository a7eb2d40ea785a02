/*
 * Pairs an option kit type with its status. Both are non-nullable enums, so both elements are
 * always written.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class OptionKitInformation
    {
        [XmlElement("type")]
        public OptionKitType OptionKitType { get; set; }

        [XmlElement("status")]
        public OptionKitStatusType OptionKitStatusType { get; set; }
    }
}
