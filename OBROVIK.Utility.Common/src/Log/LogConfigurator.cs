/*
 * Registers a singleton that exposes the configured special logging rules to other services as
 * rule checkers.
 */
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using OBROVIK.Utility.Common.Security.Abstract;
using OBROVIK.Utility.DomainModel.Logging;

namespace OBROVIK.Utility.Common.Log
{
    public static class LogConfigurator
    {
        /// <summary>
        /// Registers the special logging rules of the configured LoggingConfiguration.
        /// </summary>
        public static void ConfigureLoggingRules(IServiceCollection services)
        {
            // Built on first resolve from the bound LoggingConfiguration options; their value is
            // read once, at construction.
            services.AddSingleton<ILoggingRuleFactory>(provider => new LoggingRuleFactory(provider.GetRequiredService<IOptions<LoggingConfiguration>>().Value));
        }

        private sealed class LoggingRuleFactory : ILoggingRuleFactory
        {
            public LoggingRuleFactory(LoggingConfiguration configuration)
            {
                // Takes the first rule named exactly RegistrationParameters; with no match or no
                // rules the checker holds null and rejects every request.
                RegistrationParameters = new SpecialLoggingRuleChecker(configuration.SpecialRules?.FirstOrDefault(r => r.Name == "RegistrationParameters"));
            }

            public SpecialLoggingRuleChecker RegistrationParameters { get; }
        }
    }
}
