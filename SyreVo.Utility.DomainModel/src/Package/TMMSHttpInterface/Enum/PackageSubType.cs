namespace SyreVo.Utility.DomainModel.Package.TMMSHttpInterface.Enum
{
    public enum PackageSubType
    {
        /// <summary>
        /// BLACKBERRY
        /// </summary>
        BLACKBERRY,
        /// <summary>
        /// ANDROID
        /// </summary>
        ANDROID,
        /// <summary>
        /// IOS
        /// </summary>
        IOS,
        /// <summary>
        /// GATEWAY_32
        /// </summary>
        GATEWAY_32,
        /// <summary>
        /// GATEWAY_64
        /// </summary>
        GATEWAY_64
    }
}
