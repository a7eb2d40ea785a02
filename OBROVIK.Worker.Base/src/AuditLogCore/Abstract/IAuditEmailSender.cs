namespace OBROVIK.Utility.AuditLogCore.Abstract
{
    /// <summary>
    /// Registered by the auto-update activator (SyreVo.Recovery.AutoUpdateService); no member of it is called in the tree.
    /// </summary>
    public interface IAuditEmailSender
    {
    }
}
