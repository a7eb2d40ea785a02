/*
 * A mutable record of one discovered device and how it is connected and registered. The LDA engine
 * fills only some members and leaves the rest at their defaults.
 */
using KDM.AccessDevice.DeviceController;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.DeviceRegistration;

namespace SyreVo.Worker.Discovery.Service.Models
{
    public class DiscoveredDeviceInfo
    {
        /// <summary>
        /// Holds the DeviceModel built during discovery.
        /// </summary>
        public DeviceModel Device { get; set; }

        public RegistrationType RegistrationType { get; set; }

        public ConnectionType ConnectionType { get; set; }

        public bool IsIB5xInstalled { get; set; }

        public bool IsWsdlSupported { get; set; }

        public bool IsRegistered { get; set; }

        public bool IsDeviceSupportsMonitorRegistration { get; set; }

        public ProxySettings ProxySettings { get; set; }

        /// <summary>
        /// Left null by the LDA engine.
        /// </summary>
        public IDeviceController Controller { get; set; }

        /// <summary>
        /// The LDA engine sets this to Inapplicable, matching its USB connection type.
        /// </summary>
        public WsdConnection WsdConnection { get; set; }
    }
}
