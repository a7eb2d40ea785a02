using System;
using OBROVIK.Utility.DomainModel.DeviceController.Enum;

namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Snmp
{
    /// <summary>SNMP connection parameters of one device.</summary>
    public class SnmpParams
    {
        /// <summary>UDP port of the devices' SNMP agents: 161, or the value of the environment setting SYREVO_SNMP_PORT.</summary>
        public static readonly int DefaultPort = int.TryParse(Environment.GetEnvironmentVariable("SYREVO_SNMP_PORT"), out int port) ? port : 161;

        public SnmpParams(string ip)
        {
            Address = ip;
            Port = DefaultPort;
            ReadCommunity = "public";
            Timeout = 5000;
            Retry = 1;
            Protocol = ProtocolVersion.V1V2;
        }

        public string Address { get; set; }

        public int Port { get; set; }

        public string ReadCommunity { get; set; }

        public string WriteCommunity { get; set; }

        /// <summary>Timeout of one request in milliseconds.</summary>
        public int Timeout { get; set; }

        public int Retry { get; set; }

        public ProtocolVersion Protocol { get; set; }

        public SecLevel Level { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public AuthProtocol Hash { get; set; }

        public PrivProtocol Encryption { get; set; }

        public string ContextName { get; set; }
    }
}
