using System.Collections;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController.Core.Adaptors;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using OBROVIK.Utility.Ioc;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Controller of one device and the place where controllers are made: the generic SNMP controller for
    /// JALROVIK devices, the controller of <see cref="IDeviceControllerFactory"/> for other brands ("GENERIC") and for
    /// USB devices behind a local agent. Values that a factory's controller returns come back as <see cref="RequestResult"/>.</summary>
    public class DeviceController : IDeviceController
    {
        private const string JALROVIK_CONTROLLER = "JALROVIK";
        private const string GENERIC_CONTROLLER = "GENERIC";

        private readonly IDeviceController implementation;

        protected DeviceController(AdaptorParams adaptorParams)
        {
            AdaptorParams = adaptorParams;
        }

        private DeviceController(AdaptorParams adaptorParams, IDeviceController implementation)
            : this(adaptorParams)
        {
            this.implementation = implementation;
        }

        public AdaptorParams AdaptorParams { get; }

        public virtual string IpAddress => implementation?.IpAddress ?? AdaptorParams.AdaptorSnmpParams.Address;

        /// <summary>Controller of a stored device.</summary>
        public static IDeviceController GetController(DeviceAdaptorParams deviceAdaptorParams)
        {
            var adaptorParams = new AdaptorParams(deviceAdaptorParams);
            if (deviceAdaptorParams.IsLocalDeviceAgent)
            {
                return new DeviceController(adaptorParams, IoC.Instance().Get<IDeviceControllerFactory>()?.GetUsbController(adaptorParams) as IDeviceController);
            }
            if (string.Equals(deviceAdaptorParams.BrandName, JALROVIK_CONTROLLER, System.StringComparison.OrdinalIgnoreCase))
            {
                return GetController(JALROVIK_CONTROLLER, adaptorParams);
            }
            return GetController(GENERIC_CONTROLLER, adaptorParams, deviceAdaptorParams.BrandName);
        }

        /// <summary>Controller by name: "JALROVIK" is the generic SNMP controller; a model name asks for a model's own
        /// controller, which this layer holds for no model (every read then answers <see cref="RequestResult.ERROR_UNKNOWN_MODEL"/>).</summary>
        public static IDeviceController GetController(string controllerName, AdaptorParams adaptorParams)
        {
            if (controllerName == JALROVIK_CONTROLLER)
            {
                return new SnmpDeviceController(adaptorParams);
            }
            return new DeviceController(adaptorParams, null);
        }

        /// <summary>Controller of a device of another brand ("GENERIC"), made by the registered <see cref="IDeviceControllerFactory"/>.</summary>
        public static IDeviceController GetController(string controllerName, AdaptorParams adaptorParams, string brandName)
        {
            var factory = controllerName == GENERIC_CONTROLLER ? IoC.Instance().Get<IDeviceControllerFactory>() : null;
            if (factory == null)
            {
                return GetController(controllerName, adaptorParams);
            }
            var context = new DeviceControllerFactoryContext { SnmpDeviceController = new SnmpDeviceController(adaptorParams) };
            return new DeviceController(adaptorParams, factory.GetController(context, adaptorParams));
        }

        public Task<object> GetPropertyAsync(int propID)
        {
            return GetPropertyAsync(propID, null);
        }

        public virtual async Task<object> GetPropertyAsync(int propID, Hashtable additionalParams)
        {
            if (implementation == null)
            {
                return RequestResult.Error(RequestResult.ERROR_UNKNOWN_MODEL, "No controller for the device model");
            }
            try
            {
                object value = await implementation.GetPropertyAsync(propID, additionalParams);
                return value == null || value is RequestResult ? value : new RequestResult(value);
            }
            catch (PropertyNotSupportedException e)
            {
                return RequestResult.Error(RequestResult.ERROR_NOT_SUPPORTED, e.Message);
            }
        }

        public virtual Task<DeviceStatus> GetDeviceStatusAsync()
        {
            return implementation?.GetDeviceStatusAsync() ?? Task.FromResult(DeviceStatus.Unknown);
        }

        public virtual MpsDeviceStatus? GetMpsDeviceStatus()
        {
            return implementation?.GetMpsDeviceStatus();
        }

        public virtual bool? MpsCountersPolledSuccessfuly()
        {
            return implementation?.MpsCountersPolledSuccessfuly();
        }

        public virtual bool? MpsConsumablesPolledSuccessfuly()
        {
            return implementation?.MpsConsumablesPolledSuccessfuly();
        }
    }
}
