/*
 * Implements IAuditEmailSender with no members of its own.
 */
using OBROVIK.Utility.AuditLogCore.Abstract;

namespace OBROVIK.Utility.AuditLogCore
{
    public class AuditEmailSender : IAuditEmailSender
    {
    }
}
