/*
 * NOT_CONNECT is 0, the default, and LongTermConnection is set explicitly to 1.
 */
namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum

{
    public enum XMPPConnectionType
    {
        /// <summary>
        /// NOT_CONNECT
        /// </summary>
        NOT_CONNECT,
        LongTermConnection = 1,
    }
}
