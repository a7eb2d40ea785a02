/*
 * Two internal gateway modes.
 */
namespace SyreVo.Service.Gateway.Service.Abstract
{
    internal enum GwMode
    {
        /// <summary>
        /// Numbering starts at 1, so the default zero value matches no member.
        /// </summary>
        Manage = 1,
        Monitor = 2,
    }
}
