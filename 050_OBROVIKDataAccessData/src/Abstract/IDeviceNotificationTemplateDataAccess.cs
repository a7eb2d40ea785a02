namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Device notification templates: only resolved (020), no member is called.
    /// </summary>
    public interface IDeviceNotificationTemplateDataAccess
    {
    }
}
