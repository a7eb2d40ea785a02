/*
 * Paging, sorting and filter request for a host list; when constructed, ascending order and an
 * empty filter are the starting values.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList.Enums;
using SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList.Validation;

namespace SyreVo.Utility.DomainModel.LocalAgentManagement.GetHostList
{
    [DataContract(Name = "getHostListDetails")]
    public class GetHostListDetails
    {
        [DataMember(Name = "pageNumber")]
        [Required]
        public int PageNumber { get; set; }

        [DataMember(Name = "sortColumn")]
        public SortColumn SortColumn { get; set; }

        [DataMember(Name = "isAscSearchOrder")]
        public bool IsAscSearchOrder { get; set; } = true;

        [DataMember(Name = "hostsPerPage")]
        [Required]
        public int HostsPerPage { get; set; }

        [DataMember(Name = "whereExp")]
        [MaxBinaryLength(64)]
        public string Where { get; set; } = string.Empty;

        /// <summary>
        /// Summary for logging; HostsPerPage and Where are left out.
        /// </summary>
        public override string ToString()
        {
            return $"Page Number {PageNumber},  SortColumn - {SortColumn}, IsAscSearchOrder - {IsAscSearchOrder}";
        }
    }
}
