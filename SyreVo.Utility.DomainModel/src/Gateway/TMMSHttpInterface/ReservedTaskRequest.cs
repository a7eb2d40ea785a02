/*
 * Defines a reserved task to run: target device IDs as repeated device_id elements, plus its
 * trigger, operation type, operation settings and retry policy. OperationType is a value type and
 * is always written. The nested blocks are omitted when null.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskRequest
    {
        [XmlElement("device_id")]
        public List<string> Id { get; set; }
        [XmlElement("trigger")]
        public ReservedTaskTrigger Trigger { get; set; }
        [XmlElement("operation_type")]
        public ReservedOperationType OperationType { get; set; }
        [XmlElement("operation_setting")]
        public ReservedTaskOperation ReservedTaskOperation { get; set; }
        [XmlElement("retry_setting")]
        public ReservedTaskRequestRetrySettings RetrySettings { get; set; }
    }
}
