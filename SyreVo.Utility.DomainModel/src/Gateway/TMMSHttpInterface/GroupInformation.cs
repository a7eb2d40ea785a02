/*
 * Holds a group name, description and optional label. The label element is written only when
 * GroupLabelType has a value, via ShouldSerializeGroupLabelType.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class GroupInformation
    {
        [XmlElement("group_name")]
        public string GroupName { get; set; }
        [XmlElement("label")]
        public GroupLabelType? GroupLabelType { get; set; }
        [XmlElement("description")]
        public string Description { get; set; }

        public bool ShouldSerializeGroupLabelType()
        {
            return GroupLabelType.HasValue;
        }
    }
}
