/*
 * Per-device outcome of posting counters, consumables and alerts. Each flag is nullable, so an
 * unset result stays distinct from false.
 */
namespace SyreVo.Utility.DomainModel.Device {
    public class PostResult {
        public string DeviceId { get; set; }

        public bool? PostCountersResult { get; set; }

        public bool? PostConsumablesResult { get; set; }

        public bool? PostAlertsResult { get; set; }
    }
}
