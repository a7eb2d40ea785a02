/*
 * Ties a task ID to its request and a list of per-device progress entries, each written as a
 * repeated progress element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTask
    {
        [XmlElement("task_id")]
        public string Id { get; set; }
        [XmlElement("request")]
        public ReservedTaskRequest Request{ get; set; }
        [XmlElement("progress")]
        public List<ReservedTaskProgress> Progress { get; set; }
    }
}
