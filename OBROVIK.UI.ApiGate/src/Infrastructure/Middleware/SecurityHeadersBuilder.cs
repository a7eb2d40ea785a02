/*
 * Collects header name and value pairs for SecurityHeadersMiddleware; AddCustomHeader chains, and
 * a repeated name keeps the last value.
 */
using System.Collections.Generic;

namespace OBROVIK.UI.ApiGate.Infrastructure.Middleware
{
    public class SecurityHeadersBuilder
    {
        internal Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public SecurityHeadersBuilder AddCustomHeader(string header, string value)
        {
            Headers[header] = value;
            return this;
        }
    }
}
