/*
 * Property ids under the names discovery uses; most alias DPROP constants, so reading by either
 * name asks a controller for the same property. The others are literal ids.
 */
namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Property ids by the names the discovery uses; the same ids as <see cref="DPROP"/> where both name one property.</summary>
    public static class DeviceControllerProperties
    {
        public const int DEV_MODELNAME = DPROP.KDMPGetDeviceModelName;
        public const int DEV_BASEMODELNAME = DPROP.KDMPGetDeviceModelName2;
        public const int DEV_SERIALNUMBER = DPROP.KDMPGetDeviceSerialNumber;
        /// <summary>
        /// Literal ids like this have no DPROP alias here. Being const, every value is copied into
        /// calling code at compile time, so changing one needs those callers rebuilt.
        /// </summary>
        public const int DEV_PRINTSPEED = 5008;
        public const int DEV_SYSTEMFIRMWARE = DPROP.KDMPGetDeviceFirmwareVersion;
        public const int DEV_ENGINEFIRMWARE = 5015;
        public const int DEV_MACADDRESS = DPROP.KDMPGetDeviceMACAddress;
        public const int DEV_BRANDNAME = DPROP.KDMPGetDeviceManufacturer;
        public const int DEV_SYSTEM_DESCRIPTION = 5042;
        public const int DEV_OEMBRANDID = DPROP.KDMPGetDeviceVendorName;
        public const int DEV_TDRSENABLEDCONNECTIONMODE = 60018;
        public const int WS_SOAP_EXTAGENTTYPE = 60032;
        public const int DEV_DEVICE_AGENT_SUPPORTED = 60148;
        public const int DEV_SNMPHPCOMPATIBILITYMODE = 60150;
        public const int USE_AUTHENTICATION = 60151;
    }
}
