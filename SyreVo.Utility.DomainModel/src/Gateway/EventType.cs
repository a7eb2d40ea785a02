/*
 * Audit event codes grouped by hundreds: application and system events at 100 to 112, users at 200
 * to 208, devices at 300 to 302, discovery at 400 to 402, and audit logs at 500 to 502.
 * Registration and proxy events take 600 to 602, the update event is 700, and Empty is 0.
 */
namespace SyreVo.Utility.DomainModel.Gateway
{
    /// <summary>
    /// This type shares its name with the alert EventType in another namespace, so a file that
    /// imports both namespaces must use qualified names.
    /// </summary>
    public enum EventType
    {
        Empty = 0,

        StartApplication = 100,

        ShutdownApplication = 101,

        EditDatabaseConnection = 102,

        EditSMTPConnection = 103,

        EditSecuritySettings = 104,

        EditSmartPollingSettings = 105,

        EnableDataCollection = 106,

        DisableDataCollection = 107,

        AttachOBROVIKInstance = 108,

        DetachOBROVIKInstance = 109,

        BackupDatabase = 110,

        RestoreDatabase = 111,

        EditDatabaseBackupSetting = 112,

        AddUser = 200,

        EditUser = 201,

        DeleteUser = 202,

        PasswordReset = 203,

        UserAuthentication = 204,

        UserLogout = 205,

        LockUser = 206,

        UnlockUser = 207,

        ChangePassword = 208,

        AddDevice = 300,

        DeleteDevice = 301,

        RestoreDevice = 302,

        AddDiscoverySettings = 400,

        EditDiscoverySettings = 401,

        DeleteDiscoverySettings = 402,

        DeleteAuditLogs = 500,

        ArchiveAuditLogs = 501,

        ExportAuditLogs = 502,

        GatewayRegistration = 600,

        DeviceRegistration = 601,

        ProxySettings = 602,

        ApplicationUpdate = 700
    }
}
