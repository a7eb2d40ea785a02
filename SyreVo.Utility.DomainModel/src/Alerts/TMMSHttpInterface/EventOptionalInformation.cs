/*
 * Pairs an optional information type with its string value, read and written as
 * optional_information_type and optional_information_value elements.
 */
using System.Xml.Serialization;

using SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Alerts.TMMSHttpInterface
{
    public class EventOptionalInformation
    {
        [XmlElement("optional_information_type")]
        public EventOptionalInformationType OptionalInfpormationType { get; set; }

        [XmlElement("optional_information_value")]
        public string OptionalInformationValue { get; set; }
    }
}
