/*
 * Origin of a discovery run, where aliases share values: OnDemand equals DiscoverButton at 2, and
 * Periodic, SchedulerIp and PeriodicSync are all 3. No member has the value 0, so a default value
 * has no name.
 */
namespace OBROVIK.Utility.DomainModel.Discovery.Enums
{
    public enum DiscoveryType
    {
        DiscoveryWizard = 1,
        DiscoverButton = 2,
        OnDemand = 2,
        Periodic = 3,
        SchedulerIp = 3,
        PeriodicSync = 3,
        Active = 4,
        SingleDeviceReplacement = 5,
        TaskRulesTask = 6,
        DORDALIXSync = 7,
        PeriodicIpv4MapDiscovery = 8
    }
}
