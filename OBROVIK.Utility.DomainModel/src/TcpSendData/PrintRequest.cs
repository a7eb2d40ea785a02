using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.TcpSendData
{
    /// <summary>A stored file (file storage id) to be sent to the print port of each device.</summary>
    public class PrintRequest
    {
        public string FileId { get; set; }

        public List<string> DeviceIds { get; set; }
    }
}
