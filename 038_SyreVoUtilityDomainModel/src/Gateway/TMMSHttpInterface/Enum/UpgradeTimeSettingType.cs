namespace SyreVo.Utility.DomainModel.Gateway.TMMSHttpInterface.Enum
{
    public enum UpgradeTimeSettingType
    {
        /// <summary>
        /// REGISTRATION_TIME
        /// </summary>
        REGISTRATION_TIME,
        /// <summary>
        /// SPECIFIED_TIME
        /// </summary>
        SPECIFIED_TIME
    }
}
