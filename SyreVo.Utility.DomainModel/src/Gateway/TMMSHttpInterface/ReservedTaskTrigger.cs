/*
 * Pairs a trigger type with an optional long schedule value. Schedule has no ShouldSerialize
 * method, so a null Schedule is written as an xsi:nil element rather than omitted.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskTrigger
    {
        [XmlElement("trigger_type")]
        public TaskTriggerType TriggerType { get; set; }
        [XmlElement("schedule")]
        public long? Schedule { get; set; }
    }
}
