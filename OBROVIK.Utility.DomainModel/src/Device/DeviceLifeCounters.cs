/*
 * Three nullable lifetime counters, named as the matching ones in DeviceCountersGateway.
 */
namespace OBROVIK.Utility.DomainModel.Device
{
    public class DeviceLifeCounters
    {
        public long? LifeCountTotal { get; set; }

        public long? ColorLifeCountTotal { get; set; }

        public long? TotalTotal { get; set; }
    }
}
