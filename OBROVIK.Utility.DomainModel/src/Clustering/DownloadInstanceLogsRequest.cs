using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.Clustering
{
    public class DownloadInstanceLogsRequest
    {
        public IEnumerable<string> Instances { get; set; }

        /// <summary>
        /// How many of the latest log files of each instance; all when null.
        /// </summary>
        public int? LastN { get; set; }
    }
}
