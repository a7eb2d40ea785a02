namespace OBROVIK.DataAccess.Data.Users.Models
{
    /// <summary>
    /// Id and login of a user ("User" table).
    /// </summary>
    public class UserBaseInfo
    {
        public int UserId { get; set; }

        public string Login { get; set; }
    }
}
