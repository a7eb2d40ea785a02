using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Discovery.Enums;

namespace OBROVIK.Utility.DomainModel.Event.EventArgsModel
{
    /// <summary>Arguments of the event that hands the devices found by a discovery on to registration.</summary>
    public class GWDevicesDiscoveredEventModel
    {
        public List<string> OtherDeviceIds { get; set; }

        public List<string> AutoDeviceRegistrationDeviceIds { get; set; }

        public ApplicationEventType EventType { get; set; }

        public DiscoveryType DiscoveryType { get; set; }
    }
}
