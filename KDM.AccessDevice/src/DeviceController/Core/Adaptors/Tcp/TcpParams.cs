namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Tcp
{
    /// <summary>Parameters of the device's raw TCP port.</summary>
    public class TcpParams
    {
        public TcpParams(string ip, int port)
        {
            Address = ip;
            Port = port;
        }

        public string Address { get; set; }

        public int Port { get; set; }
    }
}
