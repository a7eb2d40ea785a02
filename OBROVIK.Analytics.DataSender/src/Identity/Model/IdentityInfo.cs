/*
 * Carries the instance id and tracking id taken from system information.
 */
namespace OBROVIK.Analytics.DataSender.Identity.Model
{
    public sealed class IdentityInfo
    {
        public string GATrackingId { get; set; }
        public string InstanceId { get; set; }
    }
}
