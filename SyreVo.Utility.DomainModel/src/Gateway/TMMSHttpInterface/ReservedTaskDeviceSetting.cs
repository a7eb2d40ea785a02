/*
 * Describes a device-setting operation: the file URL to fetch, its category and the restart
 * behavior. The restart behavior uses the same ReservedTaskRestartType as ReservedTaskRestart.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskDeviceSetting
    {
        [XmlElement("download_url")]
        public string DownloadUrl { get; set; }
        [XmlElement("category")]
        public ReservedTaskSettingCategory Category { get; set; }
        [XmlElement("restart")]
        public ReservedTaskRestartType RestartType { get; set; }
    }
}
