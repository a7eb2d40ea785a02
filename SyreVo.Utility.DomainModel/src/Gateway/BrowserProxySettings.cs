/*
 * Holds one proxy server string, serialized under the member name ProxyServer exactly as spelled,
 * capital P included.
 */
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway
{
    [DataContract(Name = "browserProxySettings")]
    public class BrowserProxySettings
    {
        [DataMember(Name = "ProxyServer")]
        public string ProxyServer { get; set; }
    }
}
