namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum SNMPProtocolModeType
    {
        /// <summary>
        /// SNMPV1V2
        /// </summary>
        SNMPV1V2,
        /// <summary>
        /// SNMPV3
        /// </summary>
        SNMPV3
    }
}
