using System.Collections.Generic;

namespace KDM.Worker.DeviceSettings.Services.PropertiesInfo.Abstract
{
    public class DeviceModelInfo
    {
        public string ModelName { get; set; }

        /// <summary>Ids of the device-settings properties the model answers.</summary>
        public IList<int> SupportedProperties { get; set; }
    }
}
