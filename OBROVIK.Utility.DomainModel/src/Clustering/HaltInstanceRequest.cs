/*
 * Carries the ids of the cluster instances that a halt applies to.
 */
using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.Clustering
{
    public class HaltInstanceRequest
    {
        public IEnumerable<string> InstanceIds { get; set; }
    }
}
