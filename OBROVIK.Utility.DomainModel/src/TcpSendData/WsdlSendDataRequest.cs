using System.Collections.Generic;

namespace OBROVIK.Utility.DomainModel.TcpSendData
{
    /// <summary>WSDL (SOAP) command bodies to be sent to each device.</summary>
    public class WsdlSendDataRequest
    {
        public string[] DevicesId { get; set; }

        public List<string> WsdlCommands { get; set; }
    }
}
