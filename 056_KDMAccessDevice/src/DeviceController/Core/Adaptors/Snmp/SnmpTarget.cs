using System;
using System.Collections;
using System.Net;
using KDM.AccessDevice.DeviceController.Core.ExtraParams;
using Lextm.SharpSnmpLib;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;

namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp
{
    /// <summary>Where and how an SNMP request is sent: agent end point, version, community, timeout (ms) and retries.</summary>
    public class SnmpTarget
    {
        public SnmpTarget(SnmpParams snmpParams)
        {
            EndPoint = new IPEndPoint(IPAddress.Parse(snmpParams.Address), snmpParams.Port);
            Protocol = snmpParams.Protocol;
            ReadCommunity = snmpParams.ReadCommunity;
            Timeout = snmpParams.Timeout;
            Retry = snmpParams.Retry;
        }

        /// <summary>Target from the keys of a target-info table ("address", "snmp-version", "snmp-timeout", "snmp-retry", "snmp-readcomm").</summary>
        public SnmpTarget(Hashtable targetInfo)
        {
            EndPoint = new IPEndPoint(IPAddress.Parse((string)targetInfo["address"]), SnmpParams.DefaultPort);
            Protocol = targetInfo["snmp-version"] is ProtocolVersion version ? version : ProtocolVersion.V1V2;
            ReadCommunity = targetInfo["snmp-readcomm"] as string;
            Timeout = targetInfo["snmp-timeout"] is int timeout ? timeout : 5000;
            Retry = targetInfo["snmp-retry"] is int retry ? retry : 1;
        }

        public IPEndPoint EndPoint { get; }

        public ProtocolVersion Protocol { get; set; }

        public string ReadCommunity { get; set; }

        public int Timeout { get; set; }

        public int Retry { get; set; }

        internal VersionCode VersionCode
        {
            get
            {
                switch (Protocol)
                {
                    case ProtocolVersion.V1:
                        return VersionCode.V1;
                    case ProtocolVersion.V3:
                        return VersionCode.V3;
                    default:
                        return VersionCode.V2;
                }
            }
        }

        /// <summary>Copy with the per-request overrides of additional parameters ("snmp-timeout" in ms, "snmp-retry").</summary>
        internal SnmpTarget With(Hashtable additionalParams)
        {
            var target = (SnmpTarget)MemberwiseClone();
            if (additionalParams?[ExtraParamsKeys.SnmpTimeout] is int timeout)
                target.Timeout = timeout;
            if (additionalParams?[ExtraParamsKeys.SnmpRetry] is int retry)
                target.Retry = retry;
            return target;
        }
    }
}
