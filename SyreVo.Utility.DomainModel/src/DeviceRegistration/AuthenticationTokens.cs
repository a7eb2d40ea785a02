/*
 * Pairs an access token with a refresh token as plain strings.
 */
namespace SyreVo.Utility.DomainModel.DeviceRegistration
{
    public class AuthenticationTokens
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
