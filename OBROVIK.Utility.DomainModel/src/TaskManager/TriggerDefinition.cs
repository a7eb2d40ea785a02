using OBROVIK.Utility.DomainModel.RuleManager.PropertyTracking;
using OBROVIK.Utility.DomainModel.TaskManager.Enum;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    /// <summary>When a triggered task (TaskType.DeviceTracker) runs: on an event, for a tracked property, once or every time.</summary>
    public class TriggerDefinition
    {
        public TriggerEventType TriggerEvent { get; set; }

        public TrackedProperty? PropertyName { get; set; }

        public TriggerSettings TriggerSetting { get; set; }
    }
}
