namespace KDM.AccessDevice.DeviceController
{
    /// <summary>What a <see cref="IDeviceControllerFactory"/> gets from this layer: the generic SNMP controller of the device.</summary>
    public class DeviceControllerFactoryContext
    {
        public SnmpDeviceController SnmpDeviceController { get; set; }
    }
}
