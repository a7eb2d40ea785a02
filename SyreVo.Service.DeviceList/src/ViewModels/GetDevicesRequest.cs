using SyreVo.Utility.DomainModel.DeviceList.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace SyreVo.Service.DeviceList.ViewModels
{
    /// <summary>
    /// List of Devices
    /// </summary>
    [DataContract(Name = "getDevicesRequest")]
    public class GetDevicesRequest
    {
        /// <summary>
        /// page number to return.
        /// </summary>
        [Required]
        [DataMember(Name = "pageNumber")]
        public int PageNumber { get; set; }

        /// <summary>
        /// Sort column. Options are: DeviceId, DisplayHostName, DisplaySerialNumber, DisplayConnectionType,
        /// DisplayLastCommunication, DisplayAgentVersion, UpPackValues, DisplayRegisterStatus and DisplayLifeCycle,
        /// Ip, host name and model and serial are the defaults
        /// </summary>
        [DataMember(Name = "sortColumn")]
        public SortColumn SortColumn { get; set; }

        /// <summary>
        /// Sort search order (ascending = true)
        /// </summary>
        [DataMember(Name = "isAscSearchOrder")]
        public bool IsAscSearchOrder { get; set; } = true;

        /// <summary>
        /// Device where expression, like 192.*.*.100, WHERE conditions
        /// </summary>
        [DataMember(Name = "whereExp")]
        public string Where { get; set; } = string.Empty;

        /// <summary>
        /// Value of page size
        /// </summary>
        [Required]
        [DataMember(Name = "devicesPerPage")]
        public int DevicesPerPage { get; set; }

        /// <summary>
        /// All Devices, KF, other serials (not KF)
        /// </summary>
        [DataMember(Name = "deviceListType")]
        public DeviceListTypeEnum DeviceListType { get; set; }

        /// <summary>
        /// Returns a set of data fields for devices
        /// </summary>
        [DataMember(Name = "optionalColumns")]
        public HashSet<OptionalColumn> OptionalColumns { get; set; }

        /// <summary>
        /// Timezone offset in minutes
        /// </summary>
        [DataMember(Name = "timeZoneOffset")]
        public int TimeZoneOffset { get; set; }

        public override string ToString()
        {
            string oocolumns = this.OptionalColumns == null ? "<null>" : string.Join(",", this.OptionalColumns);

            return $"Page Number {this.PageNumber},  SortColumn - {this.SortColumn}, IsAscSearchOrder - {this.IsAscSearchOrder}, Optional columns - {oocolumns}";
        }
    }
}
