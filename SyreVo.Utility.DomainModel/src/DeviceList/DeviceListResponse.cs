using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceList
{
    /// <summary>
    /// Response Represents a Device List.
    /// </summary>
    //$*ResponseModel
    [DataContract(Name = "deviceListResponse")]
    public class DeviceListResponse
    {
        /// <summary>
        /// $read $write $mock Gets or sets the list of devices.
        /// </summary>
        /// <value>
        /// The list of devices.
        /// </value>
        //$*DataMember name==devices mappableName==devices
        [DataMember(Name = "devices")]
        public List<DeviceListItemResponse> Devices { get; set; }

        /// <summary>
        /// Gets or sets the devices count.
        /// </summary>
        /// <value>
        /// The devices count.
        /// </value>
        //$*DataMember name==count mappableName==devicesCount
        [DataMember(Name = "count")]
        public long DevicesCount { get; set; }

        /// <summary>
        /// Gets or sets count of offline reqistered devices in device list.
        /// </summary>
        //$*DataMember name==offlineRegistered mappableName==offlineReqistered
        [DataMember(Name = "offlineRegistered")]
        public long OfflineReqistered { get; set; }

        /// <summary>
        /// Gets or sets count of unregistered devices in device list.
        /// </summary>
        //$*DataMember name==unregistered mappableName==unregistered
        [DataMember(Name = "unregistered")]
        public long Unregistered { get; set; }

        /// <summary>
        /// Gets or sets count of online registered devices in device list.
        /// </summary>
        //$*DataMember name==onlineRegistered mappableName==onlineRegistered
        [DataMember(Name = "onlineRegistered")]
        public long OnlineRegistered { get; set; }

        /// <summary>
        /// Gets or sets count of all devices in device list.
        /// </summary>
        //$*DataMember name==allDevices mappableName==allDevices
        [DataMember(Name = "allDevices")]
        public long AllDevices { get; set; }

        /// <summary>
        /// Gets or sets count of offline registered DORDALIX devices in device list.
        /// </summary>
        //$*DataMember name==offlineRegisteredDordalix mappableName==offlineRegisteredDordalix
        [DataMember(Name = "offlineRegisteredDordalix")]
        public long OfflineRegisteredDordalix { get; set; }

        /// <summary>
        /// Gets or sets count of offline registered other than DORDALIX devices in device list.
        /// </summary>
        //$*DataMember name==offlineRegisteredOther mappableName==offlineRegisteredOther
        [DataMember(Name = "offlineRegisteredOther")]
        public long OfflineRegisteredOther { get; set; }

        /// <summary>
        /// Gets or sets count of online DORDALIX registered devices in device list.
        /// </summary>
        //$*DataMember name==onlineRegisteredDordalix mappableName==onlineRegisteredDordalix
        [DataMember(Name = "onlineRegisteredDordalix")]
        public long OnlineRegisteredDordalix { get; set; }

        /// <summary>
        /// Gets or sets count of online other than DORDALIX registered devices in device list.
        /// </summary>
        //$*DataMember name==onlineRegisteredOther mappableName==onlineRegisteredOther
        [DataMember(Name = "onlineRegisteredOther")]
        public long OnlineRegisteredOther { get; set; }
    }
}
