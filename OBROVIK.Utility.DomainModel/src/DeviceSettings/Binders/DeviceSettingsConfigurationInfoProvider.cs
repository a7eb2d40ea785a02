using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace OBROVIK.Utility.DomainModel.DeviceSettings.Binders
{
    /// <summary>
    /// Model binder provider the Replica puts first in MVC (ReplicaWebApiInitializer). It is meant for device-settings
    /// configuration models; no such model exists in this tree, so it provides no binder and MVC's own binders bind everything.
    /// </summary>
    public class DeviceSettingsConfigurationInfoProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            return null;
        }
    }
}
