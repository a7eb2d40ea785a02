/*
 * Explicit values 0 to 2 fix each period's stored number.
 */
namespace OBROVIK.Utility.DomainModel.AuditLog
{
    public enum LogStoragePeriod
    {
        LastDay = 0,
        OneWeek = 1,
        LastMonth = 2
    }
}
