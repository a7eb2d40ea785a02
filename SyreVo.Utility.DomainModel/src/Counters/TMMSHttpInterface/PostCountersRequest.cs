/*
 * Root wrapper that serializes counters as <request><all_counter>…</all_counter></request>,
 * sharing the request root name with the alert and consumables requests.
 */
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Counters.TMMSHttpInterface
{
    [XmlRoot("request")]
    public class PostCountersRequest
    {
        [XmlElement("all_counter")]
        public AllCounterDetails AllCounterDetails { get; set; }
    }
}
