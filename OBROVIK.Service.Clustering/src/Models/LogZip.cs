/*
 * Pairs an instance id with that instance's zipped log stream.
 */
using System.IO;

namespace OBROVIK.Service.Clustering.Models
{
    public class LogZip
    {
        public string InstanceId { get; set; }

        public Stream ZippedLogs { get; set; }
    }
}
