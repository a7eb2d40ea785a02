/*
 * One alert that a device reports: its severity, group and group index, location, training level,
 * code and decoded alert, description and receive time. GroupIndex is the only nullable number;
 * the other values default when unset.
 */
using System;
using OBROVIK.Utility.DomainModel.Device.Alerts.Enum;

namespace OBROVIK.Utility.DomainModel.Device.Alerts
{
    public class CurrentDeviceAlert
    {
        public AlertSeverityLevel SeverityLevel { get; set; }

        public AlertGroup Group { get; set; }

        public int? GroupIndex { get; set; }

        public int Location { get; set; }

        public AlertTrainingLevel TrainingLevel { get; set; }

        public AlertCode Code { get; set; }

        public DecodedAlert CodeDecoded { get; set; }

        public string Description { get; set; }

        public DateTime ReceiveTime { get; set; }
    }
}
