using System;

namespace Zenvivia.Printing
{
    /// <summary>The SNMP access that answered for a device (kept between audits).</summary>
    [Serializable]
    public class CacheItem
    {
        public string Community;
        public bool UseSnmpV3;
        public string[] SnmpV3Credentials;

        public CacheItem()
        {
        }
    }
}
