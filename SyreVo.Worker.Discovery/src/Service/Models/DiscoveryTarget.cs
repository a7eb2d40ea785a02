/*
 * The LDA engine copies these three values from its first kept device, or leaves them null.
 */
namespace SyreVo.Worker.Discovery.Service.Models
{
    public class DiscoveryTarget
    {
        public string ModelName { get; set; }

        public string SerialNumber { get; set; }

        public string HostName { get; set; }
    }
}
