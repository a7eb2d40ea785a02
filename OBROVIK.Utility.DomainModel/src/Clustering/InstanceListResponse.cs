/*
 * The cluster's instances together with the id of the current one.
 */
using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.Clustering
{
    public class InstanceListResponse
    {
        public List<InstanceInfo> Instances { get; set; }

        public string CurrentInstanceId { get; set; }
    }
}
