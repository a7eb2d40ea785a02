namespace OBROVIK.Utility.Clustering
{
    public interface IInstanceManager
    {
        /// <summary>
        /// Id of this gateway instance in the cluster.
        /// </summary>
        string InstanceID { get; }
    }
}
