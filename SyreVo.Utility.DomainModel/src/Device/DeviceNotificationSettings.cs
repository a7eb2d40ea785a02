/*
 * Plain settings holding a toner-unknown flag and one nullable critical level for each color:
 * black, cyan, yellow and magenta.
 */
namespace SyreVo.Utility.DomainModel.Device {
    public class DeviceNotificationSettings {
        public bool TonerUnknownNotification { get; set; }

        public int? BlackLevelCritical { get; set; }

        public int? CyanLevelCritical { get; set; }

        public int? YellowLevelCritical { get; set; }

        public int? MagentaLevelCritical { get; set; }
    }
}
