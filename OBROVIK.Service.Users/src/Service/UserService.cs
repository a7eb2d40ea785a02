using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Caching.Memory;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.Data.Users.Models;
using OBROVIK.Utility.Common.Authentication;
using OBROVIK.Utility.Ioc;
using OBROVIK.Utility.DomainModel.Users;

namespace OBROVIK.Service.Users.Service
{
    /// <summary>
    /// The users of the API: their logins, roles and password hashes (PBKDF2, ASP.NET Core's PasswordHasher format).
    /// </summary>
    [ImplementationOf(typeof(IUserAuthenticator))]
    public class UserService : IUserService, IUserAuthenticator
    {
        /// <summary>
        /// The most users the gateway keeps (the built-in admin included).
        /// </summary>
        public const int MaxUserCount = 20;

        private const string ExistingUserLoginsCacheKey = "ExistingUserLogins";

        private static readonly PasswordHasher<User> Hasher = new PasswordHasher<User>();

        private readonly IUsersDataAccess _dataAccess;
        private readonly IMemoryCache _memoryCache;

        public UserService(IUsersDataAccess dataAccess, IMemoryCache memoryCache)
        {
            _dataAccess = dataAccess ?? throw new ArgumentNullException(nameof(dataAccess));
            _memoryCache = memoryCache ?? throw new ArgumentNullException(nameof(memoryCache));
        }

        /// <summary>
        /// Forgets the cached logins after users were added, renamed or deleted.
        /// </summary>
        public static void ClearCachedExistingUserLogins(IMemoryCache memoryCache)
        {
            memoryCache.Remove(ExistingUserLoginsCacheKey);
        }

        public static string HashPassword(string password)
        {
            return Hasher.HashPassword(null, password);
        }

        public static bool VerifyPassword(string passwordHash, string password)
        {
            return !string.IsNullOrEmpty(passwordHash) && Hasher.VerifyHashedPassword(null, passwordHash, password) != PasswordVerificationResult.Failed;
        }

        /// <summary>
        /// The user signing in to the API (OBROVIK.UI.ApiGate's authentication): known login, its password, not locked.
        /// </summary>
        public User Authenticate(string login, string password)
        {
            User user = _dataAccess.GetUserByLogin(login, out string passwordHash);
            return user != null && !user.IsLocked && VerifyPassword(passwordHash, password) ? user : null;
        }

        public IEnumerable<User> GetUsers()
        {
            return _dataAccess.GetUsers();
        }

        public User GetUserById(int userId)
        {
            return _dataAccess.GetUserById(userId);
        }

        public bool IsMaxUserCountReached()
        {
            return _dataAccess.GetUserCount() >= MaxUserCount;
        }

        /// <summary>
        /// Whether a user other than userId has the login.
        /// </summary>
        public bool IsUserExist(string login, int? userId = null)
        {
            var logins = _memoryCache.GetOrCreate(ExistingUserLoginsCacheKey, entry => _dataAccess.GetUserLogins());
            return login != null && logins.TryGetValue(login, out int id) && id != userId;
        }

        public int CreateUser(User user)
        {
            if (string.IsNullOrEmpty(user.Password))
            {
                throw new UserPasswordValidationException("The password can't be empty");
            }
            return _dataAccess.CreateUser(user, HashPassword(user.Password));
        }

        /// <summary>
        /// Updates login and role; the password only when one is given.
        /// </summary>
        public bool UpdateUser(User user)
        {
            return _dataAccess.UpdateUser(user, string.IsNullOrEmpty(user.Password) ? null : HashPassword(user.Password));
        }

        public List<UserBaseInfo> DeleteUsers(int[] userIds)
        {
            return _dataAccess.DeleteUsers(userIds);
        }

        public List<UserBaseInfo> UnlockUsers(int[] userIds)
        {
            return _dataAccess.UnlockUsers(userIds);
        }

        public class UserPasswordValidationException : Exception
        {
            public UserPasswordValidationException(string message) : base(message)
            {
            }
        }
    }
}
