/*
 * Audit event kinds stored as their integer values; numbering starts at 1 and follows member
 * order, so inserting a member shifts the stored meaning of every later one.
 */
namespace OBROVIK.Utility.AuditLogCore.Model
{
    public enum AuditEventType
    {
        ActivateLicensedFeature = 1,
        AddObrovikUser,
        ModifyOBROVIKUser,
        DeleteObrovikUser,
        UnlockObrovikUser,
        ROServiceUpdated,
        DeviceIpChanged,
        ExternalConnectionSettings,
        GW_CONNECTION_MODE_CHANGE,
        NetGatewayRegistration,
        RegisterDeviceEvent,
        TaskRuleDeviceDiscovered,
        TaskRuleTaskDelete,
        TaskRuleTaskEdit,
        TaskRuleTaskSchedule
    }
}
