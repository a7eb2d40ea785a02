namespace KDM.AccessDevice.DeviceController.Core.ExtraParams
{
    /// <summary>Keys of the additional parameters a property read may carry.</summary>
    public static class ExtraParamsKeys
    {
        /// <summary>Timeout of the request in milliseconds.</summary>
        public const string SnmpTimeout = "snmp-timeout";

        public const string SnmpRetry = "snmp-retry";
    }
}
