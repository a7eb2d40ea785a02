using System;
using System.Collections;
using System.Threading.Tasks;
using KDM.AccessDevice.DeviceController;
using OBROVIK.Utility.DomainModel.Device;

namespace KDM.Service.DeviceSettingsCore.DeviceSettingsExtractors
{
    /// <summary>
    /// Reads the toner levels of a device (names and levels of its supported toner kinds, in the same order; a level may come as a pair whose first item is the level) into a
    /// TonersGateway: each level and name go to the colour its name names (black, cyan, magenta, yellow, waste).
    /// </summary>
    public class TonersGatewayExtractor
    {
        private readonly IDeviceController controller;
        private readonly string ipAddress;
        private readonly bool isColor;

        public TonersGatewayExtractor(IDeviceController controller, string ipAddress, bool isColor)
        {
            this.controller = controller ?? throw new ArgumentNullException(nameof(controller));
            this.ipAddress = ipAddress;
            this.isColor = isColor;
        }

        public async Task<TonersGateway> ExtractPropertiesAsync(bool isInitial)
        {
            var names = (await controller.GetPropertyAsync(DPROP.KDMPGetNamesOfSupportedTonerKinds) as RequestResult)?.getValue() as IList;
            var levels = (await controller.GetPropertyAsync(DPROP.KDMPGetLevelsOfSupportedTonerKinds) as RequestResult)?.getValue() as IList;
            if (names == null || levels == null)
            {
                return null;
            }

            var now = DateTime.Now;
            var toners = new TonersGateway { Added = now, DateAdded = now, IsColor = isColor };
            for (int i = 0; i < names.Count && i < levels.Count; i++)
            {
                var tonerName = names[i]?.ToString();
                var name = tonerName?.ToLowerInvariant() ?? string.Empty;
                object value = levels[i] is int?[] pair ? pair[0] : levels[i];
                int? level = value == null ? (int?)null : Convert.ToInt32(value);
                if (name.Contains("waste"))
                    (toners.Waste, toners.WasteTonerName) = (level, tonerName);
                else if (name.Contains("black"))
                    (toners.Black, toners.BlackTonerName) = (level, tonerName);
                else if (name.Contains("cyan"))
                    (toners.Cyan, toners.CyanTonerName) = (level, tonerName);
                else if (name.Contains("magenta"))
                    (toners.Magenta, toners.MagentaTonerName) = (level, tonerName);
                else if (name.Contains("yellow"))
                    (toners.Yellow, toners.YellowTonerName) = (level, tonerName);
            }
            return toners;
        }
    }
}
