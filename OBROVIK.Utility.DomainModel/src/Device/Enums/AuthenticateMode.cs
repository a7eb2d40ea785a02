namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    /// <summary>
    /// User authentication of a device: none, local (on the device), remote (network) or external.
    /// SyreVo.Service.Gateway names "no authentication" Unlocked and any other Locked.
    /// </summary>
    public enum AuthenticateMode
    {
        None = 0,
        Unlocked = None,
        Local = 1,
        Locked = Local,
        Remote = 2,
        External = 3
    }
}
