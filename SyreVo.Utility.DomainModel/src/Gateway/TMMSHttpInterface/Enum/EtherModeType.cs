namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum EtherModeType
    {
        /// <summary>
        /// ETH_NO_LINK
        /// </summary>
        ETH_NO_LINK,
        /// <summary>
        /// ETH_10BASE_HALF
        /// </summary>
        ETH_10BASE_HALF,
        /// <summary>
        /// ETH_10BASE_FULL
        /// </summary>
        ETH_10BASE_FULL,
        /// <summary>
        /// ETH_100BASE_HALF
        /// </summary>
        ETH_100BASE_HALF,
        /// <summary>
        /// ETH_100BASE_FULL
        /// </summary>
        ETH_100BASE_FULL,
        /// <summary>
        /// ETH_1000BASE
        /// </summary>
        ETH_1000BASE,
        /// <summary>
        /// ETH_10GBASE
        /// </summary>
        ETH_10GBASE,
        /// <summary>
        /// ETH_40GBASE
        /// </summary>
        ETH_40GBASE,
        /// <summary>
        /// ETH_100GBASE
        /// </summary>
        ETH_100GBASE,
        TenBaseT100BaseTX = ETH_100BASE_FULL,
        TenBaseT100BaseTX1000BaseT = ETH_1000BASE,
        AutoSensing = 9,

    }
}
