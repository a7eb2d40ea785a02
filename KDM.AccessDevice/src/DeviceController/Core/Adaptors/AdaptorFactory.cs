/*
 * Resolves a protocol name to the one shared adaptor and to a new target built from a target-info
 * table. Only the exact, case-sensitive string "Snmp" is recognised; any other name, including
 * null, throws ArgumentException.
 */
using System;
using System.Collections;
using KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp;

namespace KDM.AccessDevice.DeviceController.Core.Adaptors
{
    /// <summary>Hands out the protocol adaptors and their targets by protocol name ("Snmp").</summary>
    public class AdaptorFactory
    {
        private const string Snmp = "Snmp";

        /// <summary>
        /// Created once with the single factory instance, so every caller of GetAdaptor receives
        /// this same object.
        /// </summary>
        private readonly SnmpAdaptor snmpAdaptor = new SnmpAdaptor();

        public static AdaptorFactory Instance { get; } = new AdaptorFactory();

        private AdaptorFactory()
        {
        }

        public object GetAdaptor(string kind)
        {
            if (kind == Snmp)
                return snmpAdaptor;
            throw new ArgumentException($"Unknown adaptor {kind}");
        }

        public object GetTarget(string kind, Hashtable targetInfo)
        {
            // Each call builds a new target, so setting its properties does not affect targets
            // that other callers hold.
            if (kind == Snmp)
                return new SnmpTarget(targetInfo);
            throw new ArgumentException($"Unknown adaptor {kind}");
        }
    }
}
