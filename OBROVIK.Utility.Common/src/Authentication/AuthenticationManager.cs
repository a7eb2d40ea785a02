using Microsoft.AspNetCore.Http;

namespace OBROVIK.Utility.Common.Authentication
{
    /// <summary>
    /// The authentication of a request (what HttpContext.Authentication gave before ASP.NET Core 2): its signed-in user.
    /// </summary>
    public class AuthenticationManager
    {
        public AuthenticationManager(HttpContext httpContext)
        {
            HttpContext = httpContext;
        }

        public HttpContext HttpContext { get; }
    }
}
