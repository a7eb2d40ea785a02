/*
 * Supplies the checker for the RegistrationParameters special logging rule.
 */
namespace OBROVIK.Utility.Common.Security.Abstract
{
    public interface ILoggingRuleFactory
    {
        SpecialLoggingRuleChecker RegistrationParameters { get; }
    }
}
