namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum ReportFormatType
    {
        /// <summary>
        /// TEXT
        /// </summary>
        TEXT,
        /// <summary>
        /// HTML
        /// </summary>
        HTML,
        /// <summary>
        /// ZIP
        /// </summary>
        ZIP
    }
}
