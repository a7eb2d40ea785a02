/*
 * XML configuration section for one device, grouping its state, log and counter submission,
 * notification, communication and group settings. Each log submission is written as a repeated
 * log_submission element. Reference-typed sections that are null are left out, and
 * ShouldSerializeDeviceStateType leaves out a null state.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace SyreVo.Utility.DomainModel.Device.TMMSHttpInterface {
    public class DeviceConfiguration {
        [XmlElement("state")]
        public DeviceStateType? DeviceStateType {
            get;
            set;
        }

        [XmlElement("log_submission")]
        public List<LogSubmission> LogSubmission {
            get;
            set;
        }

        [XmlElement("counter_submission")]
        public CounterSubmission CounterSubmission {
            get;
            set;
        }

        [XmlElement("notification")]
        public NotificationSetting NotificationSetting {
            get;
            set;
        }

        /// <summary>
        /// This is the type that CommunicationSettings.ToTmmsModel produces.
        /// </summary>
        [XmlElement("communication_setting")]
        public CommunicationSetting CommunicationSetting {
            get;
            set;
        }

        [XmlElement("group_information")]
        public GroupInformation GroupInformation {
            get;
            set;
        }

        /// <summary>
        /// If DeviceStateType has default value do not serialize it.
        /// </summary>
        /// <returns>If it has value to serialize.</returns>
        public bool ShouldSerializeDeviceStateType() {
            return this.DeviceStateType.HasValue;
        }
    }
}
