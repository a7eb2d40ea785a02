/*
 * Paging block of a package response, holding a result code, the page number and size, and a total
 * record count reported separately from the page size.
 */
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Package.TMMSHttpInterface
{
    public class PageResult
    {
        [XmlElement("code")]
        public ResultCodeType Code { get; set; }

        [XmlElement("page-no")]
        public int PageNumber { get; set; }

        [XmlElement("page-size")]
        public int PageSize { get; set; }

        [XmlElement("total-records")]
        public int TotalRecords { get; set; }
    }
}
