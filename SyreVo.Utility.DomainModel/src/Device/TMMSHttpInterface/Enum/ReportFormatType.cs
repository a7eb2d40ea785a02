/*
 * The report output format: TEXT 0, HTML 1 or ZIP 2.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum
{
    public enum ReportFormatType
    {
        TEXT = 0,
        HTML = 1,
        ZIP = 2,
    }
}
