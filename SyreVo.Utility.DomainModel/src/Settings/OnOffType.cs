namespace SyreVo.Utility.DomainModel.Settings
{
    /// <summary>
    /// Defines states of on and off switch.
    /// </summary>
    public enum OnOffType { ON = 0, OFF = 1, Off = OFF }
}
