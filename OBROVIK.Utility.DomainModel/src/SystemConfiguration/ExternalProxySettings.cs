using System;

namespace OBROVIK.Utility.DomainModel.SystemConfiguration
{
    /// <summary>
    /// Proxy of the connections to external servers.
    /// </summary>
    public class ExternalProxySettings
    {
        public Uri Uri { get; set; }

        public string username { get; set; }

        public string password { get; set; }
    }
}
