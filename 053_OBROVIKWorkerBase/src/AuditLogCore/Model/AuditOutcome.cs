namespace OBROVIK.Utility.AuditLogCore.Model
{
    public enum AuditOutcome
    {
        Success = 0,
        Successful = 0,
        success = 0,
        Failure = 1,
        Failed = 1
    }
}
