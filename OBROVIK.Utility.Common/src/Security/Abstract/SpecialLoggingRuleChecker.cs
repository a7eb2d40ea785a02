using System.Linq;
using OBROVIK.Utility.DomainModel.Logging;

namespace OBROVIK.Utility.Common.Security.Abstract
{
    /// <summary>
    /// One special logging rule of conf/logging.json. A request is logged when the rule is switched on and, if the rule
    /// names registration modes (its first argument), the request's mode is one of them.
    /// </summary>
    public class SpecialLoggingRuleChecker
    {
        private readonly SpecialLoggingRule rule;

        public SpecialLoggingRuleChecker(SpecialLoggingRule rule)
        {
            this.rule = rule;
        }

        public bool CheckRequest(ILoggingRuleRegistrationRequest request)
        {
            if (rule == null || request == null)
                return false;

            if (rule.Arguments == null || rule.Arguments.Length == 0 || !(rule.Arguments[0] is string[] modes))
                return true;

            return modes.Contains(request.RegistrationMode);
        }
    }
}
