using System;

namespace BriroVan.Engine
{
    /// <summary>
    /// Settings of one engine call. SyreVo.AccessDevice.Competitor sets the SNMP names (SnmpCommunity, SnmpTimeout), the engine
    /// reads HostNames/Timeout: the SNMP names write through to what the engine reads.
    /// </summary>
    [Serializable]
    public class EngineParameters
    {
        public const string VALIDATION_KEY_DIALUP_ERROR = "The validation key is not valid: the collection engine cannot be used.";
        public const string ENGINE_PARAM_XSD = "BriroVan.Engine.EngineParameters.xsd";

        public string HostNames;
        public string IPRanges = string.Empty;
        public SnmpV3Credentials[] SnmpV3Credentials;
        public int? Timeout;
        public bool EnableHpPjl;
        public int PrinterThreshold;
        public int SiriusTimeout;
        public string SoftwareName;
        public string SoftwareVersion;
        public bool IsHost;
        public int ThreadsLimit;
        public int ZenviviaAgentTimeout;
        public int HttpTimeout;

        public string SnmpCommunity
        {
            get { return this.HostNames; }
            set { this.HostNames = value; }
        }

        public int SnmpTimeout
        {
            get { return this.Timeout ?? 0; }
            set { this.Timeout = value; }
        }
    }
}
