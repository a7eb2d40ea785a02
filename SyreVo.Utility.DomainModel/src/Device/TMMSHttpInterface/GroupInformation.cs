/*
 * Describes a group by name, optional label and description.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
{
    public class GroupInformation
    {
        [XmlElement("group_name")]
        public string GroupName { get; set; }

        [XmlElement("label")]
        public GroupLabelType? GroupLabelType { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        /// <summary>
        /// Omits the label element while GroupLabelType is null. The two strings need no such
        /// method, since a null string is left out anyway.
        /// </summary>
        public bool ShouldSerializeGroupLabelType()
        {
            return this.GroupLabelType.HasValue;
        }
    }
}
