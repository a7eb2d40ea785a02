/*
 * Fixed name-to-OID table behind one shared instance. Callers either get an object's OID with an
 * instance index appended, or use the internal overload and build longer suffixes themselves, as
 * the SNMP controller does for table rows.
 */
using System.Collections.Generic;

namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Names of the standard MIB objects (SNMPv2, IF, IP, Host Resources, Entity and Printer MIB) that the
    /// controllers read, and their OIDs.</summary>
    public class Mib
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so an unknown or differently cased name
        /// makes both GetOid overloads throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> objects = new Dictionary<string, string>
        {
            { "sysDescr", "1.3.6.1.2.1.1.1" },
            { "sysUpTime", "1.3.6.1.2.1.1.3" },
            { "sysName", "1.3.6.1.2.1.1.5" },
            { "sysLocation", "1.3.6.1.2.1.1.6" },
            { "ifPhysAddress", "1.3.6.1.2.1.2.2.1.6" },
            { "ipAdEntIfIndex", "1.3.6.1.2.1.4.20.1.2" },
            { "hrMemorySize", "1.3.6.1.2.1.25.2.2" },
            { "hrDeviceDescr", "1.3.6.1.2.1.25.3.2.1.3" },
            { "hrDeviceStatus", "1.3.6.1.2.1.25.3.2.1.5" },
            { "hrPrinterStatus", "1.3.6.1.2.1.25.3.5.1.1" },
            { "hrPrinterDetectedErrorState", "1.3.6.1.2.1.25.3.5.1.2" },
            { "entPhysicalFirmwareRev", "1.3.6.1.2.1.47.1.1.1.1.9" },
            { "entPhysicalSoftwareRev", "1.3.6.1.2.1.47.1.1.1.1.10" },
            { "prtGeneralReset", "1.3.6.1.2.1.43.5.1.1.3" },
            { "prtGeneralPrinterName", "1.3.6.1.2.1.43.5.1.1.16" },
            { "prtGeneralSerialNumber", "1.3.6.1.2.1.43.5.1.1.17" },
            { "prtMarkerLifeCount", "1.3.6.1.2.1.43.10.2.1.4" },
            { "prtMarkerProcessColorants", "1.3.6.1.2.1.43.10.2.1.6" },
            { "prtMarkerSuppliesTable", "1.3.6.1.2.1.43.11.1.1" },
            { "prtMarkerColorantTable", "1.3.6.1.2.1.43.12.1.1" },
            { "prtAlertTable", "1.3.6.1.2.1.43.18.1.1" }
        };

        /// <summary>
        /// Created once when the type initializes; no shown code writes to the dictionary
        /// afterwards.
        /// </summary>
        public static Mib Instance { get; } = new Mib();

        /// <summary>
        /// Private, so Instance is the only Mib there is.
        /// </summary>
        private Mib()
        {
        }

        /// <summary>OID of the object's instance <paramref name="index"/> (0 for a scalar).</summary>
        public string GetOid(string objectName, int index)
        {
            // For example, GetOid("prtGeneralReset", 1) gives "1.3.6.1.2.1.43.5.1.1.3.1", and
            // index 0 gives the ".0" instance.
            return GetOid(objectName) + "." + index;
        }

        /// <summary>
        /// Bare object OID with no instance part; callers append suffixes such as ".1.1" or an IP
        /// address.
        /// </summary>
        internal string GetOid(string objectName)
        {
            return objects[objectName];
        }
    }
}
