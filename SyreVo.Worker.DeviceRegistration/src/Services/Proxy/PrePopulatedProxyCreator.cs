/*
 * Base for strategies that build prefilled proxy settings, with one method for each proxy
 * arrangement.
 */
using Microsoft.Extensions.Options;
using OBROVIK.Utility.DomainModel.Application;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.GWSetup;
using SyreVo.Utility.DomainModel.DeviceRegistration;

namespace SyreVo.Worker.DeviceRegistration.Services.Proxy
{
    public abstract class PrePopulatedProxyCreator
    {
        protected static readonly int StonePort;

        /// <summary>
        /// Runs once, before the first use of any subclass, and resolves AppSettings from the IoC
        /// container. If the settings or the port are null, the port falls back to 8081.
        /// </summary>
        static PrePopulatedProxyCreator()
        {
            var appsSettings = IoC.Instance().Get<IOptions<AppSettings>>().Value;
            StonePort = appsSettings?.DORDALIXConnectionPort ?? 8081;
        }

        #region Public methods
        public abstract ProxySettings PrePopulate();

        public abstract ProxySettings PrePopulateForProxy();

        public abstract ProxySettings PrePopulateForSinglePoint();

        public abstract ProxySettings PrePopulateForSinglePointAndProxy();
        #endregion
    }
}
