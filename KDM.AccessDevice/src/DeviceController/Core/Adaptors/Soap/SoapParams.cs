/*
 * Mutable holder for how to reach and log in to a device's SOAP services. The constructor sets
 * only the address; every other member keeps its default of false, 0 or null until something
 * assigns it, as the stored-device path of AdaptorParams does.
 */
namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Soap
{
    /// <summary>Parameters of the device's SOAP web services.</summary>
    public class SoapParams
    {
        public SoapParams(string ip)
        {
            Address = ip;
        }

        public string Address { get; set; }

        public bool IsUseSoap { get; set; }

        public bool IsUseSSL { get; set; }

        public bool UseCache { get; set; }

        public bool IsIB5xInstalled { get; set; }

        /// <summary>9090 (http) or 9091 (https).</summary>
        public int SoapPort { get; set; }

        /// <summary>Timeout in seconds.</summary>
        public int SoapTimeout { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public string VersionSystem { get; set; }

        public string SerialNumber { get; set; }
    }
}
