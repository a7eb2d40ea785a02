/*
 * Drives the users controller end to end against the gwdb "User" and "AuditLog" tables, through a
 * real UserService and AuditLogManager. The constructor removes every user but admin, builds the
 * controller and signs it in as admin, and Dispose removes the same rows again, so each test
 * starts and ends with admin as the only user. One test takes a user through create, list, update,
 * unlock and delete. The other checks the refusals: a duplicate login, a missing password, changes
 * to the admin account and the user cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OBROVIK.DataAccess.Data.AuditLog;
using OBROVIK.DataAccess.Data.Users;
using OBROVIK.Service.Users.Controllers;
using OBROVIK.Service.Users.Service;
using OBROVIK.Utility.AuditLogCore.Factory;
using OBROVIK.Utility.DomainModel.Users;
using OBROVIK.Utility.DomainModel.Users.Enums;
using OBROVIK.Utility.Ioc;
using Xunit;

namespace SyreVo.Tests.MasterModules
{
    /// <summary>
    /// The users-service controller (OBROVIK.Service.Users) over its service and the "User" table of gwdb.
    /// </summary>
    [Collection("Database")]
    public class UsersServiceTests : IDisposable
    {
        private readonly string connectionString;
        private readonly UsersServiceController controller;

        public UsersServiceTests()
        {
            var services = new ServiceCollection();
            // GwDb.Prepare fills the collection before the provider is built, because
            // BuildServiceProvider sees only what was registered by then; the result becomes the
            // global IoC.
            connectionString = GwDb.Prepare(services);
            IoC.CreateIoC(InversionOfControl.Instance(services.BuildServiceProvider()));
            // Removing every other login and resetting admin's role to 1 makes the user count and
            // admin's row the same at the start of every test, which the user-cap count below
            // depends on.
            GwDb.Scalar(connectionString, "DELETE FROM \"User\" WHERE \"login\"<>'admin'");
            GwDb.Scalar(connectionString, "UPDATE \"User\" SET \"role\"=1 WHERE \"login\"='admin'");

            var cache = new MemoryCache(new MemoryCacheOptions());
            var loggers = IoC.Instance().Get<ILoggerFactory>();
            // The same MemoryCache instance goes to UserService and to the controller, so anything
            // one of them caches is seen by the other.
            controller = new UsersServiceController(new UserService(new UsersDataAccess(), cache),
                new AuditLogManager(new AuditLogDataAccess(), loggers.CreateLogger<AuditLogManager>()), loggers.CreateLogger<UsersServiceController>(), cache);
            // The caller is admin with the Admin role; the audit row checked below is expected
            // under this claim's name.
            var admin = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "admin"), new Claim(ClaimTypes.Role, "Admin") }, "test"));
            controller.ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext { User = admin } };
        }

        /// <summary>
        /// Runs after each test, so users it created, including filler rows inserted straight by
        /// SQL, never reach the next test in the Database collection.
        /// </summary>
        public void Dispose()
        {
            GwDb.Scalar(connectionString, "DELETE FROM \"User\" WHERE \"login\"<>'admin'");
        }

        [Fact]
        public void UserIsCreatedListedUpdatedUnlockedAndDeleted()
        {
            // CreateUser answers with a plain ObjectResult whose Value is the new user's id.
            var created = Assert.IsType<ObjectResult>(controller.CreateUser(new User { Login = "operator1", Password = "secret", Role = UserRoles.User }));
            int userId = (int)created.Value;
            Assert.True(userId > 0);
            // The audit entry for the creation is found by the acting user name and the created
            // login.
            Assert.True(Convert.ToInt32(GwDb.Scalar(connectionString, "SELECT COUNT(*) FROM \"AuditLog\" WHERE \"user_name\"='admin' AND \"description\"='operator1'")) > 0);

            var listed = (IEnumerable<User>)Assert.IsType<ObjectResult>(controller.GetUsers()).Value;
            Assert.Contains(listed, u => u.UserId == userId && u.Login == "operator1" && u.Role == UserRoles.User);

            // The update carries no password; the hash check below shows the stored hash of
            // 'secret' survives such an update.
            Assert.IsType<OkResult>(controller.Update(new User { UserId = userId, Login = "operator2", Role = UserRoles.User }));
            var updated = (User)Assert.IsType<ObjectResult>(controller.GetUser(userId)).Value;
            Assert.Equal("operator2", updated.Login);
            Assert.True(UserService.VerifyPassword((string)GwDb.Scalar(connectionString, "SELECT \"password_hash\" FROM \"User\" WHERE \"user_id\"=@id", ("id", userId)), "secret"));

            // The lock flag is set straight in the table so that UnlockUsers has something to
            // clear.
            GwDb.Scalar(connectionString, "UPDATE \"User\" SET \"is_locked\"=1 WHERE \"user_id\"=@id", ("id", userId));
            Assert.IsType<OkResult>(controller.UnlockUsers(new[] { userId }));
            Assert.False(((User)((ObjectResult)controller.GetUser(userId)).Value).IsLocked);

            Assert.IsType<OkResult>(controller.Delete(new[] { userId }));
            Assert.IsType<NotFoundResult>(controller.GetUser(userId));
        }

        [Fact]
        public void DuplicateLoginAdminChangesAndTheMaxUserCountAreRefused()
        {
            // A login that already exists and a user without a password are both refused with 400.
            Assert.IsType<BadRequestObjectResult>(controller.CreateUser(new User { Login = "admin", Password = "x", Role = UserRoles.User }));
            Assert.IsType<BadRequestObjectResult>(controller.CreateUser(new User { Login = "nopassword", Role = UserRoles.User }));

            int adminId = Convert.ToInt32(GwDb.Scalar(connectionString, "SELECT \"user_id\" FROM \"User\" WHERE \"login\"='admin'"));
            // Changes to the admin account answer 403, not 400: demoting it while keeping its
            // login, and renaming it while keeping Admin.
            var refused = Assert.IsType<ObjectResult>(controller.Update(new User { UserId = adminId, Login = "admin", Role = UserRoles.User }));
            Assert.Equal(403, refused.StatusCode);
            Assert.Equal(403, Assert.IsType<ObjectResult>(controller.Update(new User { UserId = adminId, Login = "root", Role = UserRoles.Admin })).StatusCode);

            int userId = (int)((ObjectResult)controller.CreateUser(new User { Login = "operator3", Password = "secret", Role = UserRoles.User })).Value;
            // For an ordinary user, taking an existing login is a 400, while raising its role to
            // Admin is accepted.
            Assert.IsType<BadRequestObjectResult>(controller.Update(new User { UserId = userId, Login = "admin", Role = UserRoles.User }));
            Assert.IsType<OkResult>(controller.Update(new User { UserId = userId, Login = "operator3", Role = UserRoles.Admin }));

            // Admin and operator3 already make two users, so the loop adds MaxUserCount - 2 rows:
            // with a cap of 5 it inserts filler2, filler3 and filler4, bringing the table to
            // exactly 5.
            for (int i = 2; i < UserService.MaxUserCount; i++)
            {
                GwDb.Scalar(connectionString, "INSERT INTO \"User\"(\"login\",\"role\") VALUES(@login,2)", ("login", "filler" + i));
            }
            Assert.Equal(true, ((OkObjectResult)controller.IsMaxUserCountReached()).Value);
            var full = Assert.IsType<BadRequestObjectResult>(controller.CreateUser(new User { Login = "onetoomany", Password = "secret", Role = UserRoles.User }));
            Assert.Equal("Max user count is reached", full.Value);
        }
    }
}
