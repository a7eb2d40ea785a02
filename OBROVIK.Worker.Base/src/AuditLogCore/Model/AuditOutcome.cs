namespace OBROVIK.Utility.AuditLogCore.Model
{
    /// <summary>
    /// Outcome of an audited event, stored as the audit log's "outcome" (numbered as SyreVo.Utility.DomainModel's Outcome that reads it back).
    /// </summary>
    public enum AuditOutcome
    {
        Success = 1,
        Successful = 1,
        success = 1,
        Failure = 0,
        Failed = 0
    }
}
