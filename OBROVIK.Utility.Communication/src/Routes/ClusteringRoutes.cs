/*
 * Builds the log-download URL of a cluster instance from its protocol, address and replica port.
 */
namespace OBROVIK.Utility.Communication.Routes
{
    public static class ClusteringRoutes
    {
        public static string GetInstanceDownloadUrl(string protocol, string ipAddress, object replicaPort, int? lastN)
        {
            var url = $"{protocol}://{ipAddress}:{replicaPort}/clustering/download-logs-instance";
            // With lastN 5 the URL ends in ?lastNLogs=5; with null it has no query.
            return lastN.HasValue ? url + "?lastNLogs=" + lastN.Value : url;
        }
    }
}
