using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.Logging
{
    /// <summary>
    /// conf/logging.json: the special logging rules that are switched on.
    /// </summary>
    public class LoggingConfiguration
    {
        public List<SpecialLoggingRule> SpecialRules { get; set; }

        public void Assign(LoggingConfiguration other)
        {
            SpecialRules = other.SpecialRules;
        }
    }
}
