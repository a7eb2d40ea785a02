using System;
using System.Net;
using System.Net.Http;

namespace SyreVo.Service.Gateway.Helpers
{
    /// <summary>
    /// Stands for WebProxy.GetDefaultProxy(), which throws PlatformNotSupportedException on .NET Core:
    /// the system proxy as HttpClient sees it (http_proxy/https_proxy on Linux), or a proxy without address when none is set.
    /// </summary>
    public static class DefaultProxyHelper
    {
        public static WebProxy GetDefaultProxy()
        {
            Uri target = new Uri("http://dordalix.invalid/");
            Uri proxy = HttpClient.DefaultProxy.GetProxy(target);
            return proxy == null || proxy == target ? new WebProxy() : new WebProxy(proxy);
        }
    }
}
