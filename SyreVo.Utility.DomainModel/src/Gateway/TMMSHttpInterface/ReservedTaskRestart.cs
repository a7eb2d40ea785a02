/*
 * Carries the restart type for a restart operation, always written as restart_type.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskRestart
    {
        [XmlElement("restart_type")]
        public ReservedTaskRestartType RestartType { get; set; }
    }
}
