/*
 * Classifies a device's WSD connection. A brand that DiscoveryHelper.IsJalrovik rejects gives NA.
 * Otherwise a connected device gives KM. A device that is not connected gives ThirdParty only when
 * the controller both has WSD properties and is in KMWS mode, and NA in any other case. Any
 * exception gives ThirdParty. The controller is built once in the constructor from the model name
 * and adaptor parameters.
 */
using KDM.AccessDevice.DeviceController;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.Security.Logger;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Device.Enums;
using System;
using SyreVo.Worker.Discovery.Service;

namespace SyreVo.Worker.Discovery.Extractors
{
    public class WsdConnectionExtractor
    {
        /// <summary>
        /// Device controller for name 'JalrovikDeviceController'
        /// </summary>
        private readonly KmwsDeviceController _controller;

        /// <summary>
        /// Brand name
        /// </summary>
        private readonly string _brandName;

        /// <summary>
        /// Logger
        /// </summary>
        private ILogger<DeviceProxyExtractor> logger => lazyLog.Value;

        /// <summary>
        /// Lazy serivce to work with logging
        /// </summary>
        private readonly Lazy<ILogger<DeviceProxyExtractor>> lazyLog = IoC.Instance().GetLazy<ILogger<DeviceProxyExtractor>>();

        /// <summary>
        /// Constructor with params
        /// </summary>
        /// <param name="modelName">model name</param>
        /// <param name="brandName">brand name</param>
        /// <param name="adaptorParams">adaptor parameters</param>
        public WsdConnectionExtractor(string modelName, string brandName, AdaptorParams adaptorParams)
        {
            // The controller is created once here and reused by every Extract call.
            _controller = KmwsDeviceController.GetController(modelName, adaptorParams);
            _brandName = brandName;
        }

        /// <summary>
        /// Receiving WSD connection
        /// </summary>        
        /// <returns></returns>
        public WsdConnection Extract()
        {
            // Every path in the try block returns directly, so this initial value is only returned
            // after the catch block has replaced it.
            WsdConnection wsdConnection = WsdConnection.KM;

            try
            {
                if (!DiscoveryHelper.IsJalrovik(_brandName))
                {
                    return WsdConnection.NA;
                }

                if (!_controller.HasWsdProperties)
                {
                    return _controller.IsWsdConnected() ? WsdConnection.KM : WsdConnection.NA;
                }

                if (!_controller.IsKmwsMode)
                {
                    return _controller.IsWsdConnected() ? WsdConnection.KM : WsdConnection.NA;
                }

                // Reached only when WSD properties exist and KMWS mode is on. Here a missing
                // connection means ThirdParty rather than NA.
                return _controller.IsWsdConnected() ? WsdConnection.KM : WsdConnection.ThirdParty;
            }
            catch (Exception ex)
            {
                logger.SecureLogError(ex, $"Extract(): Error occured during device proxy extraction");
                // Any failure while querying the controller is classified as ThirdParty.
                wsdConnection = WsdConnection.ThirdParty;
            }

            return wsdConnection;
        }
    }
}
