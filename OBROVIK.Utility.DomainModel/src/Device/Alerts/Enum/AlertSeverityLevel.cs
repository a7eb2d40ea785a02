/*
 * Values start at 1, so default(0) matches no named level.
 */
namespace OBROVIK.Utility.DomainModel.Device.Alerts.Enum
{
    public enum AlertSeverityLevel
    {
        Info = 1,
        Error = 2,
        Critical = 3,
        Warning = 4
    }
}
