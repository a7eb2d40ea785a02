namespace SyreVo.AccessDevice.DeviceRegistration.WSDL
{
    /// <summary>
    /// How the device connects to the remote service after the WSDL registration.
    /// </summary>
    public enum ConnectionMode
    {
        HttpsIpAddress,
        HttpsHostName,
        Xmpp
    }
}
