/*
 * Reports one device's status for a reserved task. TaskStatus is always written, while the
 * nullable detail status is left out when unset through ShouldSerializeTaskDetailStatus.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskProgress
    {
        [XmlElement("device_id")]
        public string DeviceId { get; set; }
        [XmlElement("status")]
        public TaskStatusType TaskStatus { get; set; }
        [XmlElement("detail_status")]
        public TaskDetailStatusType? TaskDetailStatus { get; set; }

        public bool ShouldSerializeTaskDetailStatus()
        {
            return TaskDetailStatus.HasValue;
        }
    }
}
