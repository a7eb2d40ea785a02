namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Device notification templates: only resolved (OBROVIK.Service.Notifications), no member is called.
    /// </summary>
    public interface IDeviceNotificationTemplateDataAccess
    {
    }
}
