/*
 * Scheduled gateway job kinds from Discovery 0 to GWMaintenanceRestart 6, followed by aliases.
 * Values differ from the AgentProperty members with the same names, so AgentLogSubmission is 1
 * here and 4 there; convert by name, not by cast.
 */
namespace SyreVo.Utility.DomainModel.Gateway.Enum
{
    public enum JobType
    {
        Discovery = 0,
        AgentLogSubmission = 1,
        AuditLogSubmission = 2,
        AutoGWUpgrade = 3,
        PostDataToDORDALIX = 4,
        GWHealthCheck = 5,
        GWMaintenanceRestart = 6,
        PeriodicDiscovery = Discovery,
        AgentLogSubmissionReport = AgentLogSubmission,
        AuditLogSubmissionReport = AuditLogSubmission,
        AutoUpgrade = AutoGWUpgrade,
        ConsumableByCounter = PostDataToDORDALIX,
        HEALTH = GWHealthCheck,
    }
}
