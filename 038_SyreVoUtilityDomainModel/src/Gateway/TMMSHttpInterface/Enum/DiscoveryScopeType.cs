namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum DiscoveryScopeType
    {
        /// <summary>
        /// LOCAL_NETWORK
        /// </summary>
        LOCAL_NETWORK,
        /// <summary>
        /// BY_IP
        /// </summary>
        BY_IP,
        /// <summary>
        /// BY_IP_RANGE
        /// </summary>
        BY_IP_RANGE
    }
}
