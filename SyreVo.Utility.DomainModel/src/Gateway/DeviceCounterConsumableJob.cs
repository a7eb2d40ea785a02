/*
 * Describes one posted job by its id, the device ids it covers and the time it was posted.
 */
using System;
using System.Collections.Generic;

namespace SyreVo.Utility.DomainModel.Gateway
{
    public class DeviceCounterConsumableJob
    {
        public string JobId { get; set; }
        public List<string> DeviceIds { get; set; }
        public DateTime PostingTime { get; set; }
    }
}
