/*
 * Extension methods that plug the gateway's middleware into the request pipeline: security headers
 * from a configured builder, and ASP.NET Core authentication. System access, request routing and
 * EULA access hand back the builder unchanged and add no middleware.
 */
using Microsoft.AspNetCore.Builder;
using OBROVIK.UI.ApiGate.Infrastructure.Middleware;

namespace OBROVIK.UI.ApiGate.Infrastructure.Extensions
{
    public static class ApplicationBuilderExtensions
    {
        /// <summary>
        /// The builder goes to the middleware's constructor, so one instance serves every request.
        /// </summary>
        public static IApplicationBuilder UseSecurityHeadersMiddleware(this IApplicationBuilder app, SecurityHeadersBuilder builder)
        {
            return app.UseMiddleware<SecurityHeadersMiddleware>(builder);
        }

        public static IApplicationBuilder UseAuthenticationMiddleware(this IApplicationBuilder app)
        {
            return app.UseAuthentication();
        }

        // Stand-ins: system access, request routing and the EULA gate pass every request on (the EULA is accepted in setup, SyreVo.Service.Gateway).
        public static IApplicationBuilder UseSystemAccess(this IApplicationBuilder app)
        {
            return app;
        }

        public static IApplicationBuilder UseRequestRoute(this IApplicationBuilder app)
        {
            return app;
        }

        public static IApplicationBuilder UseEulaAccess(this IApplicationBuilder app)
        {
            return app;
        }
    }
}
