namespace OBROVIK.Utility.DomainModel.ImportKna
{
    /// <summary>Import state of a device's data (SyreVo.Service.Gateway marks devices taken over from the DORDALIX device list as Finished).</summary>
    public enum Status
    {
        Finished
    }
}
