using OBROVIK.Utility.DomainModel.Users;

namespace OBROVIK.Utility.Common.Authentication
{
    /// <summary>
    /// Checks a user's login and password against the users of the gateway (OBROVIK.Service.Users UserService implements it).
    /// </summary>
    public interface IUserAuthenticator
    {
        /// <summary>
        /// The user when the password is the user's and the user is not locked; otherwise null.
        /// </summary>
        User Authenticate(string login, string password);
    }
}
