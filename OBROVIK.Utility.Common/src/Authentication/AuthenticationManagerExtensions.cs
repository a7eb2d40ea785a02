using Microsoft.AspNetCore.Http;

namespace OBROVIK.Utility.Common.Authentication
{
    public static class AuthenticationManagerExtensions
    {
        extension(HttpContext httpContext)
        {
            public AuthenticationManager Authentication => new AuthenticationManager(httpContext);
        }

        /// <summary>
        /// Login of the signed-in user of the request; null when nobody is signed in.
        /// </summary>
        public static string GetUserLogin(this AuthenticationManager authentication)
        {
            return authentication?.HttpContext?.User?.Identity?.IsAuthenticated == true ? authentication.HttpContext.User.Identity.Name : null;
        }
    }
}
