/*
 * Holds the retry policy for a reserved task. RetryCount maps to the retry_times element, and all
 * three values are always written since none is nullable.
 */
using SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface
{
    public class ReservedTaskRequestRetrySettings
    {
        [XmlElement("retry_mode")]
        public OnOffType RetryMode { get; set; }
        [XmlElement("retry_interval")]
        public int RetryInterval { get; set; }
        [XmlElement("retry_times")]
        public int RetryCount { get; set; }
    }
}
