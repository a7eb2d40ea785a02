/*
 * Builds prefilled proxy settings for the V1_1OrEarlier case from the gateway connection settings
 * and the local host name only.
 */
using System.Net;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.GWSetup;

namespace SyreVo.Worker.DeviceRegistration.Services.Proxy
{
    public class V1_1OrEarlierProxyCreator : PrePopulatedProxyCreator
    {
        private ConnectionModel _gwConnSettings;

        public V1_1OrEarlierProxyCreator(ConnectionModel gwConnSettings) : base()
        {
            _gwConnSettings = gwConnSettings;
        }

        /// <summary>
        /// No default proxy is prefilled in this case.
        /// </summary>
        public override ProxySettings PrePopulate()
        {
            return null;
        }

        /// <summary>
        /// Copies the gateway's proxy, so gwConnSettings must be non-null here and in the combined
        /// case below.
        /// </summary>
        public override ProxySettings PrePopulateForProxy()
        {
            return new ProxySettings(_gwConnSettings.Proxy);
        }

        public override ProxySettings PrePopulateForSinglePoint()
        {
            return new ProxySettings()
            {
                HostName = Dns.GetHostName(),
                Port = StonePort
            };
        }

        /// <summary>
        /// Uses the local host name and the shared port, with credentials from the gateway proxy,
        /// or null credentials when the gateway has no proxy.
        /// </summary>
        public override ProxySettings PrePopulateForSinglePointAndProxy()
        {
            return new ProxySettings()
            {
                HostName = Dns.GetHostName(),
                Port = StonePort,
                UserName = _gwConnSettings.Proxy?.UserName,
                Password = _gwConnSettings.Proxy?.Password
            };
        }
    }
}
