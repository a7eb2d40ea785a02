using OBROVIK.Utility.DomainModel.Users.Enums;

namespace OBROVIK.Utility.DomainModel.Users
{
    /// <summary>
    /// A user of the API ("User" table). Password is only sent in (create/update), never read back.
    /// </summary>
    public class User
    {
        public int UserId { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public UserRoles Role { get; set; }

        public bool IsLocked { get; set; }
    }
}
