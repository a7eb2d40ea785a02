using System.Collections.Generic;

namespace KDM.AccessDevice.DeviceController.Core.PropertyStorage
{
    /// <summary>Where the generic SNMP controller finds the properties that are one MIB object instance each.</summary>
    public static class SnmpPropertyStorage
    {
        private static readonly Dictionary<int, (string objectName, int index)> scalars = new Dictionary<int, (string, int)>
        {
            { DPROP.KDMPGetDeviceModelName, ("hrDeviceDescr", 1) },
            { DPROP.KDMPGetDeviceModelName2, ("prtGeneralPrinterName", 1) },
            { DPROP.KDMPGetDeviceSerialNumber, ("prtGeneralSerialNumber", 1) },
            { DPROP.KDMPGetDeviceFirmwareVersion, ("entPhysicalSoftwareRev", 1) },
            { DeviceControllerProperties.DEV_ENGINEFIRMWARE, ("entPhysicalFirmwareRev", 1) },
            { DPROP.KDMPGetDeviceDNSHostName, ("sysName", 0) },
            { DPROP.KDMPGetDeviceName, ("sysName", 0) },
            { DPROP.KDMPGetDeviceLocation, ("sysLocation", 0) },
            { DeviceControllerProperties.DEV_SYSTEM_DESCRIPTION, ("sysDescr", 0) },
            { DPROP.KDMPGetMemoryInfo, ("hrMemorySize", 0) },
            { DPROP.KDMPGetSysUpTime, ("sysUpTime", 0) }
        };

        /// <summary>OID of a one-object property, or null when the property is not one MIB object.</summary>
        public static string GetOid(int propID)
        {
            return scalars.TryGetValue(propID, out var entry) ? Mib.Instance.GetOid(entry.objectName, entry.index) : null;
        }
    }
}
