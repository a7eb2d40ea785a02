using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.DataAccess.DbController.Common;

namespace OBROVIK.DataAccess.Data.Users
{
    public class UsersDataAccess : BaseDataAccess, IUsersDataAccess
    {
    }
}
