/*
 * Drives the ApiGate authentication scheme directly through an HttpContext, without a server. The
 * constructor prepares gwdb, builds the global IoC container, and clears every user but the seeded
 * admin. It then registers a UserService as the authenticator before ConfigureAuthentication adds
 * the scheme. Authenticate sends a Basic header and sets the user from the result, and AdminOnly
 * runs the admin role filter on that context.
 */
using System;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using OBROVIK.DataAccess.Data.Users;
using OBROVIK.Service.Users.Service;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.DomainModel.Users;
using OBROVIK.Utility.DomainModel.Users.Enums;
using OBROVIK.Utility.Ioc;
using SyreVo.Tests.MasterModules;
using Xunit;

namespace SyreVo.Tests.Users
{
    /// <summary>
    /// OBROVIK.UI.ApiGate's authentication as Startup configures it: HTTP Basic credentials checked by the UserService of OBROVIK.Service.Users against gwdb's "User" table.
    /// </summary>
    [Collection("Database")]
    public class ApiAuthenticationTests : IDisposable
    {
        private readonly string connectionString;
        private readonly IServiceProvider provider;
        private readonly UserService userService;

        public ApiAuthenticationTests()
        {
            var services = new ServiceCollection();
            connectionString = GwDb.Prepare(services);
            // The global container is built here from what Prepare registered, before the
            // authenticator is added; requests use the second provider built below.
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            // Deletes every user except the seeded admin, so logins created by an earlier run
            // cannot collide.
            GwDb.Scalar(connectionString, "DELETE FROM \"User\" WHERE \"login\"<>'admin'");
            userService = new UserService(new UsersDataAccess(), new MemoryCache(new MemoryCacheOptions()));
            services.AddSingleton<IUserAuthenticator>(userService);
            OBROVIK.UI.ApiGate.AuthenticationMiddleware.ConfigureAuthentication(services);
            // This second provider, holding the authenticator and the scheme, serves every request
            // context.
            provider = services.BuildServiceProvider();
        }

        public void Dispose()
        {
            // Runs after each test and keeps the seeded admin.
            GwDb.Scalar(connectionString, "DELETE FROM \"User\" WHERE \"login\"<>'admin'");
        }

        private HttpContext Authenticate(string login, string password)
        {
            // Each context gets its own scope from that provider.
            var context = new DefaultHttpContext { RequestServices = provider.CreateScope().ServiceProvider };
            // For admin/admin the header is "Basic " followed by the Base64 of the UTF-8 bytes of
            // "admin:admin".
            context.Request.Headers.Authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
            AuthenticateResult result = context.AuthenticateAsync().Result;
            // A failed check leaves an identity with no authentication type, which counts as
            // signed out.
            context.User = result.Succeeded ? result.Principal : new ClaimsPrincipal(new ClaimsIdentity());
            return context;
        }

        private static IActionResult AdminOnly(HttpContext context)
        {
            var filterContext = new AuthorizationFilterContext(new ActionContext(context, new RouteData(), new ActionDescriptor()), new IFilterMetadata[0]);
            new RoleAuthorizationAttribute(UserRoles.Admin).OnAuthorization(filterContext);
            // Null when the filter lets the request through; otherwise the result it set, such as
            // a 403 status.
            return filterContext.Result;
        }

        [Fact]
        public void SeededAdminSignsInWithItsLoginAndRole()
        {
            HttpContext context = Authenticate("admin", "admin");

            Assert.Equal("admin", context.Authentication.GetUserLogin());
            Assert.Null(AdminOnly(context));
        }

        [Fact]
        public void WrongPasswordUnknownOrLockedUserIsRefused_AndAUserIsForbiddenAnAdminRoute()
        {
            int userId = userService.CreateUser(new User { Login = "auth-operator", Password = "pw", Role = UserRoles.User });

            // A wrong password and an unknown login both leave no login on the context.
            Assert.Null(Authenticate("admin", "wrong").Authentication.GetUserLogin());
            Assert.Null(Authenticate("nobody", "admin").Authentication.GetUserLogin());
            HttpContext user = Authenticate("auth-operator", "pw");
            Assert.Equal("auth-operator", user.Authentication.GetUserLogin());
            Assert.Equal(403, Assert.IsType<StatusCodeResult>(AdminOnly(user)).StatusCode);

            // Locked straight in the table rather than through the service; the same credentials
            // are refused afterwards.
            GwDb.Scalar(connectionString, "UPDATE \"User\" SET \"is_locked\"=1 WHERE \"user_id\"=@id", ("id", userId));
            Assert.Null(Authenticate("auth-operator", "pw").Authentication.GetUserLogin());
        }
    }
}
