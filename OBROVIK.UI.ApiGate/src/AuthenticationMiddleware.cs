using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;

namespace OBROVIK.UI.ApiGate
{
    public static class AuthenticationMiddleware
    {
        /// <summary>
        /// Authentication (HTTP Basic against the users table) and authorization for the controllers' [Authorize]; an API call
        /// without valid credentials gets 401, a user without the role 403.
        /// </summary>
        public static void ConfigureAuthentication(IServiceCollection services)
        {
            services.AddAuthentication(BasicAuthenticationHandler.SchemeName).AddScheme<AuthenticationSchemeOptions, BasicAuthenticationHandler>(BasicAuthenticationHandler.SchemeName, null);
            services.AddAuthorization();
        }
    }
}
