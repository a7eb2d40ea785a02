/*
 * Returns the device rows together with long counters for registration and connection categories,
 * each serialized under its DataMember name rather than its property name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyreVo.Utility.DomainModel.DeviceList
{
    [DataContract(Name = "deviceListResponse")]
    public class GetDeviceListResponse
    {
        [DataMember(Name = "devices")]
        public List<DeviceViewModel> Devices { get; set; }

        [DataMember(Name = "count")]
        public long DevicesCount { get; set; }

        /// <summary>
        /// Serialized as "offlineRegistered", so renaming the C# property leaves the contract seen
        /// by clients unchanged.
        /// </summary>
        [DataMember(Name = "offlineRegistered")]
        public long OfflineReqistered { get; set; }

        [DataMember(Name = "unregistered")]
        public long Unregistered { get; set; }

        [DataMember(Name = "onlineRegistered")]
        public long OnlineRegistered { get; set; }

        [DataMember(Name = "allDevices")]
        public long AllDevices { get; set; }
    }
}
