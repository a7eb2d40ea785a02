/*
 * The audit outcome, Fail 0 or Success 1; the default is Fail.
 */
namespace SyreVo.Utility.DomainModel.Gateway
{
    public enum Outcome
    {
        Fail = 0,

        Success = 1
    }
}
