/*
 * Carries the download URL for a send-file operation as a download_url element.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskSendFile
    {
        [XmlElement("download_url")]
        public string DownloadUrl { get; set; }
    }
}
