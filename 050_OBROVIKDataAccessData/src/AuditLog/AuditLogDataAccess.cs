using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController.Common;

namespace OBROVIK.DataAccess.Data.AuditLog
{
    public class AuditLogDataAccess : BaseDataAccess, IAuditLogDataAccess
    {
    }
}
