using System.Threading.Tasks;

namespace KDM.AccessDevice.DeviceController.Extensions
{
    /// <summary>Typed reads of device properties.</summary>
    public static class DeviceControllerExtensions
    {
        /// <summary>The property as text; null when the controller gives no value for it.</summary>
        public static async Task<string> GetStringPropertyAsync(this IDeviceController controller, int propID)
        {
            return controller.GetStringProperty(await controller.GetPropertyAsync(propID) as RequestResult);
        }

        /// <summary>The property as a number; throws <see cref="DeviceControllerException"/> when the controller gives none.</summary>
        public static async Task<int> GetIntegerPropertyAsync(this IDeviceController controller, int propID)
        {
            var result = await controller.GetPropertyAsync(propID) as RequestResult;
            return result != null && !result.isError() && result.IntegerValue.HasValue
                ? result.IntegerValue.Value
                : throw new DeviceControllerException($"Property {propID} of {controller.IpAddress} has no numeric value: {result?.ErrorMessage}");
        }

        public static string GetStringProperty(this IDeviceController controller, RequestResult result)
        {
            return result != null && !result.isError() ? result.StringValue : null;
        }

        /// <summary>True when the device reports a duplex unit (any value of <see cref="DPROP.KDMPGetDuplex"/>).</summary>
        public static async Task<bool> IsDuplexSupportedAsync(this IDeviceController controller)
        {
            var result = await controller.GetPropertyAsync(DPROP.KDMPGetDuplex) as RequestResult;
            return result != null && !result.isError() && result.getValue() != null;
        }

        /// <summary>True when the device type is "Color".</summary>
        public static async Task<bool> IsColorSupportedAsync(this IDeviceController controller)
        {
            return await controller.GetStringPropertyAsync(DPROP.KDMPGetDeviceType) == "Color";
        }
    }
}
