namespace OBROVIK.Utility.DomainModel.Device.Alerts.Enum
{
    /// <summary>prtAlertTrainingLevel of the device's alert table (read as its number).</summary>
    public enum AlertTrainingLevel
    {
    }
}
