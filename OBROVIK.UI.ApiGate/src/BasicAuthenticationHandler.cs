/*
 * Authenticates a request from its Authorization header in one of two ways. Under the "Service"
 * scheme, the header's token must equal ServiceCredentials.Token, and the request signs in as the
 * internal login with the Admin role. Under the Basic scheme, a login and password are checked by
 * the registered IUserAuthenticator. On success the principal gets a name claim holding the login
 * and a role claim holding the enum name, which RoleAuthorizationAttribute checks with IsInRole. A
 * request with no header or another scheme gets NoResult and stays anonymous. A challenge adds a
 * Basic WWW-Authenticate header.
 */
using System;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.DomainModel.Users;
using OBROVIK.Utility.DomainModel.Users.Enums;

namespace OBROVIK.UI.ApiGate
{
    /// <summary>
    /// Signs the request's user in from HTTP Basic credentials checked against the users table (IUserAuthenticator):
    /// the login is the identity's name, the role (UserRoles) its role claim.
    /// </summary>
    public class BasicAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string SchemeName = "Basic";

        public BasicAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder) : base(options, logger, encoder)
        {
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // A header that won't parse, or has a scheme and no parameter (just "Basic"), counts
            // as no credentials rather than a failure.
            if (!AuthenticationHeaderValue.TryParse(Request.Headers.Authorization, out AuthenticationHeaderValue header) || header.Parameter == null)
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }
            if (ServiceCredentials.SchemeName.Equals(header.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(header.Parameter == ServiceCredentials.Token
                    ? Success(ServiceCredentials.UserLogin, UserRoles.Admin)
                    : AuthenticateResult.Fail("Invalid service credentials"));
            }
            if (!SchemeName.Equals(header.Scheme, StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(AuthenticateResult.NoResult());
            }
            string[] credentials;
            try
            {
                // The split is limited to two parts so a password holding ':' stays whole:
                // "bob:a:b" gives login "bob" and password "a:b". Invalid base64 throws
                // FormatException, which is answered below.
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Parameter)).Split(new[] { ':' }, 2);
            }
            catch (FormatException)
            {
                return Task.FromResult(AuthenticateResult.Fail("Malformed credentials"));
            }
            IUserAuthenticator authenticator = Context.RequestServices.GetService<IUserAuthenticator>();
            // Decoded text without ':' gives one element and fails, as does a missing
            // IUserAuthenticator registration, instead of throwing.
            User user = credentials.Length == 2 ? authenticator?.Authenticate(credentials[0], credentials[1]) : null;
            if (user == null)
            {
                return Task.FromResult(AuthenticateResult.Fail("Invalid login or password"));
            }
            return Task.FromResult(Success(user.Login, user.Role));
        }

        private static AuthenticateResult Success(string login, UserRoles role)
        {
            var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, login), new Claim(ClaimTypes.Role, role.ToString()) }, SchemeName);
            return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName));
        }

        protected override Task HandleChallengeAsync(AuthenticationProperties properties)
        {
            // The header is set before the base challenge, which sets the 401 status.
            Response.Headers.WWWAuthenticate = "Basic realm=\"SyreVo\"";
            return base.HandleChallengeAsync(properties);
        }
    }
}
