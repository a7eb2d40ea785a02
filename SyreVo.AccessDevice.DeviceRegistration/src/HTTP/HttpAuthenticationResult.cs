namespace SyreVo.AccessDevice.DeviceRegistration.HTTP
{
    public class HttpAuthenticationResult
    {
        public HttpAuthenticationResult(bool isSufficient)
        {
            IsSufficient = isSufficient;
        }

        /// <summary>The session has the rights to register the device.</summary>
        public bool IsSufficient { get; }
    }
}
