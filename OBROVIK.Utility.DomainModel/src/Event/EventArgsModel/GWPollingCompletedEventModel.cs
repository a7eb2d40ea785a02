using System.Collections.Generic;
using OBROVIK.Utility.DomainModel.Polling.Enum;

namespace OBROVIK.Utility.DomainModel.Event.EventArgsModel
{
    /// <summary>Arguments of <see cref="ApplicationEventType.GWPollingCompleted"/>: the polling task and the devices polled per category.</summary>
    public class GWPollingCompletedEventModel
    {
        public int TaskId { get; set; }

        public Dictionary<PollingCategory, List<string>> DeviceIds { get; set; }
    }
}
