/*
 * XmlSerializer writes members that carry XmlEnum with that hyphenated text, for example not_found
 * as "not-found". Others use the member name. Success aliases success at 0.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum ResultCodeType
    {
        success = 0,
        [XmlEnum("bad-request")]
        bad_request = 1,
        [XmlEnum("not-allowed")]
        not_allowed = 2,
        ignored = 3,
        [XmlEnum("not-found")]
        not_found = 4,
        [XmlEnum("internal-error")]
        internal_error = 5,
        [XmlEnum("already-exists")]
        AlreadyExists = 6,
        [XmlEnum("exists-with-other-id")]
        UnlessExistsWithOtherID = 7,
        [XmlEnum("not-exists")]
        NotExists = 8,
        [XmlEnum("site-not-specified")]
        SiteNotSpecified = 9,
        Success = success,
    }
}
