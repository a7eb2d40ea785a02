namespace OBROVIK.Utility.DomainModel.Restart.Enums
{
    /// <summary>How a device is restarted (SyreVo.Service.Gateway reserved restart task: soft = Clear, reset = Reset).</summary>
    public enum RestartType
    {
        Clear,
        Reset
    }
}
