/*
 * Upgrade timing choices where 0 is registration time, 1 is a specified time and 2 is hourly.
 */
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
        SPECIFIED_TIME,
        DeviceRegTime = REGISTRATION_TIME,
        UserSetTime = SPECIFIED_TIME,
        /// <summary>
        /// CheckTime and Constant alias SPECIFIED_TIME, while Hourly gets its own value of 2.
        /// </summary>
        CheckTime = SPECIFIED_TIME,
        Constant = SPECIFIED_TIME,
        Hourly = 2,
    }
}
