namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum SNMPPrivacyType
    {
        /// <summary>
        /// AES
        /// </summary>
        AES,
        /// <summary>
        /// DES
        /// </summary>
        DES
    }
}
