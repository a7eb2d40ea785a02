namespace OBROVIK.Utility.DomainModel.SystemConfiguration
{
    /// <summary>Password policy of the local users (returned by SyreVo.Service.Gateway GetPasswordPolicySettings; no member is read by any caller).</summary>
    public class PasswordPolicySettings
    {
    }
}
