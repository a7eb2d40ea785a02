using System;

namespace OBROVIK.Utility.Common.Authentication
{
    /// <summary>
    /// The credentials that the services of one installation send each other (HTTP scheme "Service"): made by the first
    /// process and handed through its environment to the processes it starts.
    /// </summary>
    public static class ServiceCredentials
    {
        public const string SchemeName = "Service";

        /// <summary>The login under which a call from another service is seen.</summary>
        public const string UserLogin = "internal_call";

        public const string Variable = "SYREVO_SERVICE_TOKEN";

        public static string Token { get; } = Environment.GetEnvironmentVariable(Variable) ?? Guid.NewGuid().ToString("N");
    }
}
