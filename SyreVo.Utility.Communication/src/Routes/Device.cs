/*
 * Holds route strings for the device service, with a main route and paths relative to it; it has
 * no helper methods.
 */
using SyreVo.Utility.Communication.Helpers;

namespace SyreVo.Utility.Communication.Routes
{
  public static class Device
  {
    public const string MainRout = "device-service-gw";
    /// <summary>
    /// The {deviceId} segment is a placeholder for the device's identifier.
    /// </summary>
    public const string DeviceCommunicationSettings = "devices/{deviceId}/communication-settings";
    public const string CommunicationSettings = "devices/communication-settings";
    public const string Refresh = "devices/refresh";
    public const string SupportDeviceSetting = "devices/support-device-settings";
    public const string ParseDevicePasswordsCsv = "devices/parse";
    public const string ImportDevicePasswords = "devices/import-passwords";
  }
}
