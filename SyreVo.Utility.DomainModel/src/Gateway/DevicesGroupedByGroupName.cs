/*
 * Pairs a group name with the ids of the devices in that group.
 */
using System.Collections.Generic;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class DevicesGroupedByGroupName
    {
        public string groupName { get; set; }
        public List<string> deviceIds { get; set; }
    }
}
