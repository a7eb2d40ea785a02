/*
 * Reports paging for a listing: result code, page number, page size and total records, under
 * hyphenated element names. All are non-nullable, so each is written even when zero.
 */
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface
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
