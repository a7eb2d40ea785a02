/*
 * Maps a request root element carrying a single reserved_task child into ReservedTask.
 */
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class ReservedTaskProgressRequest
    {
        [XmlElement("reserved_task")]
        public ReservedTask ReservedTask { get; set; }
    }
}
