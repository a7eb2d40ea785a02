namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{

    public enum GroupLabelType
    {
        /// <summary>
        /// RHQ
        /// </summary>
        RHQ,
        /// <summary>
        /// SC
        /// </summary>
        SC,
        /// <summary>
        /// DEALER
        /// </summary>
        DEALER,
        /// <summary>
        /// CUSTOMER
        /// </summary>
        CUSTOMER,
        /// <summary>
        /// GENERIC
        /// </summary>
        GENERIC
    }
}
