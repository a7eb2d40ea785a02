/*
 * Maps a response root to a list of reserved tasks, each read from a repeated reserved_task
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    [XmlRoot("response")]
    public class ReservedTaskResponse
    {
        [XmlElement("reserved_task")]
        public List<ReservedTask> ReservedTasks { get; set; }
    }
}
