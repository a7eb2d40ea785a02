/*
 * Success and Successful share the value 0, so they compare equal.
 */
namespace OBROVIK.Utility.DomainModel.Connection
{
    public enum Status
    {
        Success = 0,
        Successful = 0,
        InvalidSettings = 1,
        FailureMajor = 2
    }
}
