namespace KDM.AccessDevice.DeviceController
{
    /// <summary>Device-side settings read through the controllers.</summary>
    public class DeviceSettings
    {
        /// <summary>HTTP proxy of the device: off, own proxy for https ("OnDifferent"), one proxy for both ("OnSame").</summary>
        public enum PROXY_MODE_TYPE
        {
            OFF,
            DIFFERENT,
            SAME
        }
    }
}
