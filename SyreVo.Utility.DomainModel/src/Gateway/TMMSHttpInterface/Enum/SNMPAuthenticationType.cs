namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{

    public enum SNMPAuthenticationType
    {
        /// <summary>
        /// MD5
        /// </summary>
        MD5,
        /// <summary>
        /// SHA1
        /// </summary>
        SHA1,
        SHA = SHA1,
    }
}
