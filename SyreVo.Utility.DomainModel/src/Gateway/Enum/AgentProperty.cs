/*
 * Gateway agent property kinds: eight distinct values from HealthCheckInterval 0 to
 * GWMaintenanceRestart 7, followed by aliases.
 */
using System;
using System.Xml.Serialization;

namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum AgentProperty
    {
        HealthCheckInterval = 0,

        DiscoveryInterval = 1,

        AutoUpgradeSetting = 2,

        AuditLogSubmission = 3,

        AgentLogSubmission = 4,

        DeviceDataSync = 5,

        Eula = 6,

        GWMaintenanceRestart = 7,
        /// <summary>
        /// Some aliases differ only in the case of their first letter, such as autoUpgradeSetting
        /// and AutoUpgradeSetting. A case-insensitive Enum.Parse gives 2 for either.
        /// </summary>
        GeneralHealthInformation = HealthCheckInterval,
        PeriodicDiscovery = DiscoveryInterval,
        autoUpgradeSetting = AutoUpgradeSetting,
        GatewayAutoUpdateProperties = AutoUpgradeSetting,
        auditLogSubmissionSetting = AuditLogSubmission,
        agentLogSubmissionSetting = AgentLogSubmission,
        CounterConsumableWebNotification = DeviceDataSync,
        EulaDetails = Eula,
    }
}
