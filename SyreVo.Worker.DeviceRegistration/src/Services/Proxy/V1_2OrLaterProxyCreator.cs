/*
 * Builds prefilled proxy settings for the V1_2OrLater case. It prefers a DA proxy that has a host
 * name and otherwise falls back to the gateway proxy or the local host.
 */
using System;
using System.Net;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using SyreVo.Utility.DomainModel.GWSetup;

namespace SyreVo.Worker.DeviceRegistration.Services.Proxy
{
    public class V1_2OrLaterProxyCreator : PrePopulatedProxyCreator
    {
        private ConnectionModel _gwConnSettings;
        private ProxySettings _daProxySettings;

        public V1_2OrLaterProxyCreator(ConnectionModel gwConnSettings, ProxySettings daProxySettings) : base()
        {
            _gwConnSettings = gwConnSettings;
            _daProxySettings = daProxySettings;
        }

        /// <summary>
        /// A DA proxy counts only if it has a non-empty host name. The stored instance is returned
        /// as is, not copied, so any change the caller makes reaches this field.
        /// </summary>
        public override ProxySettings PrePopulate()
        {
            if (_daProxySettings == null || String.IsNullOrEmpty(_daProxySettings.HostName))
                return null;
            return _daProxySettings;
        }

        /// <summary>
        /// Without a usable DA proxy, this copies the gateway proxy as the V1_1OrEarlier creator
        /// does.
        /// </summary>
        public override ProxySettings PrePopulateForProxy()
        {
            if (_daProxySettings == null || String.IsNullOrEmpty(_daProxySettings.HostName))
                return new ProxySettings(_gwConnSettings.Proxy);
            return _daProxySettings;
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
        /// Matches the single-point settings plus the gateway proxy credentials. The DA proxy is
        /// never consulted in the single-point methods.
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
