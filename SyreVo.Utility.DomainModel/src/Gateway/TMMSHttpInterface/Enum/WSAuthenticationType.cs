/*
 * Two authentication sources, LOCAL_AUTHENTICATION as 0 and DEVICE_AUTHENTICATION as 1, so a
 * default value means local.
 */
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum WSAuthenticationType
    {
        /// <summary>
        /// LOCAL_AUTHENTICATION
        /// </summary>
        LOCAL_AUTHENTICATION,
        /// <summary>
        /// DEVICE_AUTHENTICATION
        /// </summary>
        DEVICE_AUTHENTICATION
    }
}
