/*
 * Groups the downloadable operation results of one device under its model name, serial number, IP
 * address and host name.
 */
using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.TaskManager
{
    public class GroupedOperationDetailsDownload
    {
        public string ModelName { get; set; }

        public string SerialNumber { get; set; }

        public string IPAddress { get; set; }

        public string HostName { get; set; }

        public List<DeviceInfoTaskResultDownload> DeviceOperation { get; set; }
    }
}
