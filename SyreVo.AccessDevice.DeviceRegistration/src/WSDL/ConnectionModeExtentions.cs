/*
 * Translates a ConnectionMode into the remote-maintenance connect type used by the SOAP
 * device-settings contract: Xmpp gives the XMPP value, and every other mode gives HTTPS.
 */
using KDM.AccessDevice.DeviceController.Core.Services.Soap.DeviceSettingManagement.DeviceSettings;

namespace SyreVo.AccessDevice.DeviceRegistration.WSDL
{
    internal static class ConnectionModeExtentions
    {
        internal static REMOTE_MAINTENANCE_CONNECT_TYPE ToWsdlDeviceConnectionMode(this ConnectionMode connectionMode)
        {
            return connectionMode == ConnectionMode.Xmpp
                ? REMOTE_MAINTENANCE_CONNECT_TYPE.REMOTE_MAINTENANCE_CONNECT_TYPE_XMPP
                : REMOTE_MAINTENANCE_CONNECT_TYPE.REMOTE_MAINTENANCE_CONNECT_TYPE_HTTPS;
        }
    }
}
