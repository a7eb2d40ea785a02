using System.Collections.Generic;
using OBROVIK.DataAccess.Data.Users.Models;
using OBROVIK.Utility.DomainModel.Users;

namespace OBROVIK.DataAccess.Data.Abstract
{
    /// <summary>
    /// Users of the API, table "User".
    /// </summary>
    public interface IUsersDataAccess
    {
        List<User> GetUsers();

        User GetUserById(int userId);

        int GetUserCount();

        /// <summary>
        /// The user of the login with its password hash; null when there is none.
        /// </summary>
        User GetUserByLogin(string login, out string passwordHash);

        /// <summary>
        /// Logins of all users and their ids.
        /// </summary>
        Dictionary<string, int> GetUserLogins();

        int CreateUser(User user, string passwordHash);

        /// <summary>
        /// Updates login and role, and the password hash unless it is null.
        /// </summary>
        bool UpdateUser(User user, string passwordHash);

        List<UserBaseInfo> DeleteUsers(int[] userIds);

        List<UserBaseInfo> UnlockUsers(int[] userIds);
    }
}
