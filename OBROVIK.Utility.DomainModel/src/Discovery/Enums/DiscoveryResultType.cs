namespace OBROVIK.Utility.DomainModel.Discovery.Enums
{
    /// <summary>
    /// Outcome of the discovery of one target. The worker reports a found device as Success and the
    /// discovery manager collects the found devices as New: one value.
    /// </summary>
    public enum DiscoveryResultType
    {
        Unknown = 0,
        Failed = 1,
        Success = 2,
        New = Success
    }
}
