/*
 * Contract for managing the API's users: listing and finding them by id, checking the user limit
 * and login clashes, and creating, updating, deleting and unlocking users.
 */
using System.Collections.Generic;
using OBROVIK.DataAccess.Data.Users.Models;
using OBROVIK.Utility.DomainModel.Users;

namespace OBROVIK.Service.Users.Service
{
    public interface IUserService
    {
        IEnumerable<User> GetUsers();

        User GetUserById(int userId);

        bool IsMaxUserCountReached();

        bool IsUserExist(string login, int? userId = null);

        int CreateUser(User user);

        bool UpdateUser(User user);

        List<UserBaseInfo> DeleteUsers(int[] userIds);

        List<UserBaseInfo> UnlockUsers(int[] userIds);
    }
}
