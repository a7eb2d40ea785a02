namespace KDM.AccessDevice.DeviceController.Core.Adaptors.Ftp
{
    /// <summary>Parameters of the device's FTP service.</summary>
    public class FtpParams
    {
        public FtpParams(string ip)
        {
            Address = ip;
        }

        public string Address { get; set; }
    }
}
