using OBROVIK.Utility.DomainModel.Device;

namespace KDM.AccessDevice.FunctionalityController
{
    /// <summary>
    /// Functionality probing of a JALROVIK network device (SNMP, and the device web services when WSDL is supported),
    /// handed to the property extractors alongside the device controller.
    /// </summary>
    public class FunctionalityController
    {
        public FunctionalityController(DeviceAdaptorParams adaptorParams, bool isWsdlSupported)
        {
            AdaptorParams = adaptorParams;
            IsWsdlSupported = isWsdlSupported;
        }

        public DeviceAdaptorParams AdaptorParams { get; }

        public bool IsWsdlSupported { get; }
    }
}
