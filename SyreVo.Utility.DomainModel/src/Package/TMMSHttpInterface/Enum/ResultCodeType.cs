using System.ComponentModel;
using System.Xml.Serialization;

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
        [Description("bad-request")] [XmlEnum("bad-request")] bad_request,
        /// <summary>
        /// not-allowed
        /// </summary>
        [Description("not-allowed")] [XmlEnum("not-allowed")] not_allowed,
        /// <summary>
        /// ignored
        /// </summary>
        ignored,
        /// <summary>
        /// not-found
        /// </summary>
        [Description("not-found")] [XmlEnum("not-found")] not_found,
        /// <summary>
        /// internal-error
        /// </summary>
        [Description("internal-error")] [XmlEnum("internal-error")] internal_error,
        Success = success
    }
}
