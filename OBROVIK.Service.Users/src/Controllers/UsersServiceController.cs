/*
 * Serves HTTP endpoints to list, read, create, update, delete and unlock users, plus two lookup
 * checks. Every action delegates to IUserService and turns null results, rejected input or
 * exceptions into 400, 403, 404 or 500 responses. Create, update, delete and unlock write audit
 * events under the caller's login, taken from the current HttpContext. Create, update and delete
 * also pass the shared IMemoryCache to ClearCachedExistingUserLogins, which is statically imported
 * from UserService, after a change.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.Common.Filters;
using OBROVIK.Utility.DomainModel.AspNetCore.Mvc;
using OBROVIK.Utility.DomainModel.Users.Enums;
using OBROVIK.Utility.FeatureSupport.AccessAttribute;
using OBROVIK.Utility.DomainModel.Users;
using OBROVIK.DataAccess.Data.Users.Models;
using OBROVIK.Service.Users.Service;
using Swashbuckle.SwaggerGen.Annotations;
using static OBROVIK.Service.Users.Service.UserService;

namespace OBROVIK.Service.Users.Controllers
{
    /// <summary>
    /// These class attributes apply to every action. AddAndDeleteObrovikUsersAccess narrows access
    /// further on the actions that carry it.
    /// </summary>
    [Authorize]
    [RoleAuthorization(UserRoles.Admin)]
    [ApplicationRoute(typeof(UsersServiceDescriptor))]
    [UnhandledExceptionFilter(typeof(UsersServiceController))]
    public sealed class UsersServiceController : Controller
    {
        /// <summary>
        /// Login of the built-in admin account. Update refuses to change this account's login or
        /// role.
        /// </summary>
        private const string defaulAdminLogin = "admin";

        private IUserService _userService;
        private IAuditLogManager _auditLogSessionManager;
        private ILogger<UsersServiceController> _logger;
        private IMemoryCache _memoryCache;

        public UsersServiceController(IUserService userService, IAuditLogManager auditLogSessionManager, ILogger<UsersServiceController> logger, IMemoryCache memoryCache)
        {
            _userService = userService;
            _auditLogSessionManager = auditLogSessionManager;
            _logger = logger;
            _memoryCache = memoryCache;
        }

        [HttpGet("user-list")]
        [Produces(typeof(IEnumerable<User>))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(IEnumerable<User>))]
        [Versions("v0.9")]
        public IActionResult GetUsers()
        {
            IEnumerable<User> users = _userService.GetUsers();

            // Only a null list becomes 404. An empty list is returned as 200 with an empty array.
            if (users == null)
            {
                return new NotFoundResult();
            }

            return new ObjectResult(users);
        }

        [HttpGet("user/{userId}")]
        [Produces(typeof(User))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(User))]
        [Versions("v0.9")]
        public IActionResult GetUser(int userId)
        {
            var user = _userService.GetUserById(userId);

            if (user == null)
            {
                _logger.LogError("GetUser(): Invalid parameters; User can't be null");
                return new NotFoundResult();
            }

            return new ObjectResult(user);
        }

        [HttpPut("create")]
        [Produces(typeof(int))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(int))]
        [Versions("v0.9")]
        [AddAndDeleteObrovikUsersAccess]
        public IActionResult CreateUser([FromBody] User user)
        {
            // [FromBody] gives null when the request body is empty or cannot be bound.
            if (user == null)
            {
                _logger.LogError("CreateUser(): Invalid parameters; User can't be null");
                return new BadRequestResult();
            }

            // The capacity check runs before the duplicate-login check. Both return 400 with a
            // message before anything is created.
            if (_userService.IsMaxUserCountReached())
            {
                return new BadRequestObjectResult("Max user count is reached");
            }

            if (_userService.IsUserExist(user.Login))
            {
                return new BadRequestObjectResult("The user with the same name has already exist");
            }

            // If CreateUser returns 0 without throwing, the audit records Failed, yet the caller
            // still gets 200 with body 0.
            var userId = 0;
            try
            {
                userId = _userService.CreateUser(user);
                // This runs only after a successful create, because a throw from CreateUser skips
                // it.
                ClearCachedExistingUserLogins(_memoryCache);
            }
            catch (UserPasswordValidationException e)
            {
                _logger.LogError($"CreateUser(): {e}");
                return new BadRequestObjectResult(e.Message);
            }
            catch (System.Exception e)
            {
                _logger.LogError($"CreateUser(): {e}");
                _auditLogSessionManager.WriteEvent(HttpContext.Authentication.GetUserLogin(), AuditEventType.AddObrovikUser, AuditOutcome.Failed, new string[] { user.Login });
                return new ObjectResult("Internal Server Error")
                {
                    StatusCode = 500
                };
            }

            // This is the acting caller's login. The created user's login goes in the event
            // arguments.
            var userLogin = HttpContext.Authentication.GetUserLogin();
            _auditLogSessionManager.WriteEvent(userLogin, AuditEventType.AddObrovikUser, userId != 0 ? AuditOutcome.Success : AuditOutcome.Failed, new string[] { user.Login });

            return new ObjectResult(userId);
        }

        [HttpPost("update")]
        [Produces(typeof(System.Net.HttpStatusCode))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(OkResult))]
        [Versions("v0.9")]
        public IActionResult Update([FromBody] User user)
        {
            // Login must be non-null because the later Equals calls on user.Login would throw
            // otherwise.
            if (user == null || user.Login == null)
            {
                _logger.LogError("Update(): Invalid parameters; User and login can't be null");
                return new BadRequestResult();
            }

            // The target is found by the UserId inside the body, since the route carries no id.
            var existingUser = _userService.GetUserById(user.UserId);

            if (existingUser == null)
            {
                return new BadRequestObjectResult($"The user with user ID: {user.UserId} is not exist"); 
            }

            // For the default admin, login and role must stay the same, while other fields still
            // pass through. For example, a body that keeps login "admin" but changes Role gets
            // 403.
            if (existingUser.Login.Equals(defaulAdminLogin))
            {
                if (!existingUser.Login.Equals(user.Login) || existingUser.Role != user.Role)
                {
                    return new ObjectResult("Unable to update specified fields for default admin user")
                    {
                        StatusCode = 403
                    };
                }
            }

            // The duplicate check runs only when the login changes, so keeping one's own login is
            // not treated as a clash.
            if (!user.Login.Equals(existingUser.Login))
            {
                if (_userService.IsUserExist(user.Login))
                {
                    return new BadRequestObjectResult("The user with the same name has already exist");
                }
            }

            bool updateResult;
            try
            {
                // Only UserPasswordValidationException is handled here. Other exceptions propagate
                // to the class's UnhandledExceptionFilter, and no audit event is written for them.
                updateResult = _userService.UpdateUser(user);
            }
            catch (UserPasswordValidationException e)
            {
                _logger.LogError($"Update(): {e}");
                return new BadRequestObjectResult(e.Message);
            }

            // The cache is cleared and the audit is written even when updateResult is false. Only
            // then does the action return 500.
            ClearCachedExistingUserLogins(_memoryCache);
            var userLogin = HttpContext.Authentication.GetUserLogin();
            _auditLogSessionManager.WriteEvent(userLogin, AuditEventType.ModifyOBROVIKUser, updateResult ? AuditOutcome.Success : AuditOutcome.Failed, new string[] { user.Login });
            if (!updateResult)
            {
                return new ObjectResult("Internal Server Error")
                {
                    StatusCode = 500
                };
            }
            return new OkResult();
        }

        [HttpDelete("delete")]
        [Produces(typeof(System.Net.HttpStatusCode))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(OkResult))]
        [Versions("v0.9")]
        [AddAndDeleteObrovikUsersAccess]
        public IActionResult Delete([FromQuery]int[] userIds)
        {
            // The returned list is matched against the requested ids below to decide which
            // deletions are audited.
            List<UserBaseInfo> deletedUsers = _userService.DeleteUsers(userIds);

            var userLogin = HttpContext.Authentication.GetUserLogin();
            using (var auditSession = _auditLogSessionManager.CreateAuditLogSession(userLogin))
            {
                // The loop follows the requested ids, and ids with no match get no entry. For
                // example, userIds [3,7] with only 3 returned writes one Success entry with user
                // 3's login. A repeated id writes a repeated entry.
                foreach (var userId in userIds)
                {
                    var userInfo = deletedUsers.Find(x => x.UserId == userId);
                    if (userInfo != null)
                    {
                        auditSession.Write(AuditEventType.DeleteObrovikUser, AuditOutcome.Success, new string[] { userInfo.Login });
                    }
                }
            
                // The cache is cleared while the audit session is still open, before it is
                // disposed.
                ClearCachedExistingUserLogins(_memoryCache);
            }
            return new OkResult();
        }

        [HttpPut("unlock")]
        [Produces(typeof(System.Net.HttpStatusCode))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(OkResult))]
        [Versions("v0.9")]
        [AddAndDeleteObrovikUsersAccess]
        public IActionResult UnlockUsers([FromQuery]int[] userId)
        {
            // Any exception, whether from the service or from auditing, returns 400 with the text
            // "Internal server error".
            try
            {
                List<UserBaseInfo> unlockedUsers = _userService.UnlockUsers(userId);

                var userLogin = HttpContext.Authentication.GetUserLogin();
                using (var auditSession = _auditLogSessionManager.CreateAuditLogSession(userLogin))
                {
                    // The same matching as in Delete applies: only ids present in the returned
                    // list are audited as unlocked.
                    foreach (var id in userId)
                    {
                        var userInfo = unlockedUsers.Find(x => x.UserId == id);
                        if (userInfo != null)
                        {
                            auditSession.Write(AuditEventType.UnlockObrovikUser, AuditOutcome.Success, new string[] { userInfo.Login });
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                _logger.LogError($"UnlockUsers(): {e}");
                return new BadRequestObjectResult("Internal server error");
            }
            return new OkResult();
        }

        [HttpGet("max-user-count-reached")]
        [Produces(typeof(bool))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(bool))]
        [Versions("v0.9")]
        [AddAndDeleteObrovikUsersAccess]
        public IActionResult IsMaxUserCountReached()
        {
            // This is the same check that CreateUser runs before creating a user.
            return new OkObjectResult(_userService.IsMaxUserCountReached());
        }

        [HttpGet("exist")]
        [Produces(typeof(bool))]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, Type = typeof(bool))]
        [Versions("v0.9")]
        public IActionResult IsUserExist([FromQuery]string userName, [FromQuery]int? userId = null)
        {
            // CreateUser and Update pass only the login. This endpoint forwards the optional
            // userId as given, which is null when omitted.
            return new OkObjectResult(_userService.IsUserExist(userName, userId));
        }
    }
}
