namespace OBROVIK.Utility.DomainModel.Device.Alerts.Enum
{
    /// <summary>prtAlertGroup of the device's alert table (read as its number).</summary>
    public enum AlertGroup
    {
    }
}
