using System.Collections.Generic;

namespace SyreVo.Utility.DomainModel.DeviceList
{
    /// <summary>
    /// Represents a model to retrieve a Device list.
    /// </summary>
    public class DeviceListModel
    {
        /// <summary>
        /// $read $write $mock Gets or sets the list of devices.
        /// </summary>
        /// <value>
        /// The list of devices.
        /// </value>
        public List<DeviceListItemModel> Devices { get; set; }

        /// <summary>
        /// Gets or sets the devices count.
        /// </summary>
        /// <value>
        /// The devices count.
        /// </value>
        public long DevicesCount { get; set; }

        /// <summary>
        /// Gets or sets count of offline reqistered devices in device list.
        /// </summary>
        public long OfflineReqistered { get; set; }

        /// <summary>
        /// Gets or sets count of unregistered devices in device list.
        /// </summary>
        public long Unregistered { get; set; }

        /// <summary>
        /// Gets or sets count of online registered devices in device list.
        /// </summary>
        public long OnlineRegistered { get; set; }

        /// <summary>
        /// Gets or sets count of all devices in device list.
        /// </summary>
        public long AllDevices { get; set; }

        /// <summary>
        /// Gets or sets count of offline registered DORDALIX devices in device list.
        /// </summary>
        public long OfflineRegisteredDordalix { get; set; }

        /// <summary>
        /// Gets or sets count of offline registered other than DORDALIX devices in device list.
        /// </summary>
        public long OfflineRegisteredOther { get; set; }

        /// <summary>
        /// Gets or sets count of online DORDALIX registered devices in device list.
        /// </summary>
        public long OnlineRegisteredDordalix { get; set; }

        /// <summary>
        /// Gets or sets count of online other than DORDALIX registered devices in device list.
        /// </summary>
        public long OnlineRegisteredOther { get; set; }
    }
}
