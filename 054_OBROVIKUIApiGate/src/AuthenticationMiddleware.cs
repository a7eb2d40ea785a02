using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.Extensions.DependencyInjection;

namespace OBROVIK.UI.ApiGate
{
    public static class AuthenticationMiddleware
    {
        /// <summary>
        /// Cookie authentication and authorization for the controllers' [Authorize]; an API call without a signed-in user gets 401.
        /// </summary>
        public static void ConfigureAuthentication(IServiceCollection services)
        {
            services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie(options =>
            {
                options.Events.OnRedirectToLogin = context =>
                {
                    context.Response.StatusCode = 401;
                    return System.Threading.Tasks.Task.CompletedTask;
                };
                options.Events.OnRedirectToAccessDenied = context =>
                {
                    context.Response.StatusCode = 403;
                    return System.Threading.Tasks.Task.CompletedTask;
                };
            });
            services.AddAuthorization();
        }
    }
}
