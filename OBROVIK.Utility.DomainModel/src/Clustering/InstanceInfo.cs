namespace OBROVIK.Utility.DomainModel.Clustering
{
    /// <summary>
    /// An instance of the cluster and the ports of its processes.
    /// </summary>
    public class InstanceInfo
    {
        public string InstanceId { get; set; }

        public string Protocol { get; set; }

        public string IpAddress { get; set; }

        public int MasterPort { get; set; }

        public int ReplicaPort { get; set; }
    }
}
