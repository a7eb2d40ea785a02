using System.ComponentModel;

namespace SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.Enum
{
    public enum ResultCodeType
    {
        /// <summary>
        /// success
        /// </summary>
        success,
        /// <summary>
        /// bad-request
        /// </summary>
        [Description("bad-request")] bad_request,
        /// <summary>
        /// not-allowed
        /// </summary>
        [Description("not-allowed")] not_allowed,
        /// <summary>
        /// ignored
        /// </summary>
        ignored,
        /// <summary>
        /// not-found
        /// </summary>
        [Description("not-found")] not_found,
        /// <summary>
        /// internal-error
        /// </summary>
        [Description("internal-error")] internal_error,
        Success = success
    }
}
