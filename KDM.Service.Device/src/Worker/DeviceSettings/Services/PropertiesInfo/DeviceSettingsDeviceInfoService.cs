/*
 * Works out which of three settings properties a model answers by asking one device of that model
 * for each, then caches the result by model name in a per-instance dictionary so later devices of
 * that model skip the device round trips. A result is cached only when the device gave at least
 * one answer that was not a timeout, so a device that only timed out is asked again next time.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using KDM.Service.Device.Filters;
using KDM.Worker.DeviceSettings.Services.PropertiesInfo.Abstract;
using OBROVIK.Utility.Ioc;

namespace KDM.Worker.DeviceSettings.Services.PropertiesInfo
{
    /// <summary>Finds the device settings (name, location, host name) a model supports by reading them from a device of
    /// that model; the answer is kept per model.</summary>
    [ImplementationOf(typeof(IDeviceSettingsDeviceInfoService))]
    public class DeviceSettingsDeviceInfoService : IDeviceSettingsDeviceInfoService
    {
        private static readonly int[] SettingsProperties = { DPROP.KDMPGetDeviceName, DPROP.KDMPGetDeviceLocation, DPROP.KDMPGetDeviceDNSHostName };

        private readonly ConcurrentDictionary<string, DeviceModelInfo> models = new ConcurrentDictionary<string, DeviceModelInfo>();

        public async Task<DeviceModelInfo> GetDeviceModelInfoAsync(string deviceId)
        {
            var adaptorParams = await new DeviceAdaptorParamsProvider().GetAdaptorParamsAsync(deviceId);
            if (adaptorParams == null)
            {
                // Unknown device: an empty list and no model name, never cached.
                return new DeviceModelInfo { SupportedProperties = new List<int>() };
            }
            if (adaptorParams.ModelName != null && models.TryGetValue(adaptorParams.ModelName, out var known))
            {
                return known;
            }
            var controller = DeviceController.GetController(adaptorParams);
            var supported = new List<int>();
            bool answered = false;
            foreach (int property in SettingsProperties)
            {
                var result = await controller.GetPropertyAsync(property) as RequestResult;
                if (result != null && result.IsSuccess())
                {
                    supported.Add(property);
                }
                // A null result or a timeout counts as no answer; any other error still shows the
                // device responded, so the model is cached even when it supports none of the
                // properties.
                answered |= result != null && result.getError() != RequestResult.ERROR_TIMEOUT;
            }
            var info = new DeviceModelInfo { ModelName = adaptorParams.ModelName, SupportedProperties = supported };
            if (answered && adaptorParams.ModelName != null)
            {
                models[adaptorParams.ModelName] = info;
            }
            return info;
        }
    }
}
