/*
 * Holds shared string keys: one for device id lists, one for the notification settings property
 * name, and two for toner-level trigger task ids.
 */
namespace SyreVo.Service.Gateway.DORDALIXSync
{
    public class SyncConstants
    {
        public static readonly string DeviceIds = "DeviceIds";

        public static readonly string NotificationSettingsPropertyName = "NotificationSetting";

        public static readonly string TonerLevelTriggerTaskId = "TonerLevelTriggerTaskId";

        public static readonly string TonerLevelTriggerDiscoveryTaskId = "TonerLevelTriggerDiscoveryTaskId";

    }
}
