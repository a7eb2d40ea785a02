/*
 * Lists discovery scopes valued 0 to 2. Every member after BY_IP_RANGE is an alias with one of
 * those three values.
 */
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
        BY_IP_RANGE,
        /// <summary>
        /// Aliases compare equal to their originals, so SelectedAdresses, Target and Addresses all
        /// equal BY_IP (1).
        /// </summary>
        LocalNetwork = LOCAL_NETWORK,
        Addresses = BY_IP,
        SelectedAdresses = BY_IP,
        Target = BY_IP,
        RangesAddresses = BY_IP_RANGE,
        AdvancedSetup = BY_IP_RANGE,
        Range = BY_IP_RANGE,
    }
}
